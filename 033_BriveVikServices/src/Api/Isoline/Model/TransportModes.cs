/*
 * Four travel modes for isoline requests, numbered 0 to 3 in declaration order.
 */
namespace BriveVik.Services.Api.Isoline.Model;

public enum TransportModes
{
    Car,
    Pedestrian,
    PublicTransport,
    Bicyle,
}
