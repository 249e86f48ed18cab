/*
 * Scales the virtual-units-per-real-unit value of the nearest IModifiedOutputMeasurementSection
 * above a container by a factor, between paired Start and End calls. Start records which section
 * it changed, so End undoes the change on that same section.
 */
using BriveVik.WindowlessComponents;
namespace BriveVik.WindowlessComponents.Special.Predefined;

class ZoomautomatikState
    {
    /// <summary>
    /// Remembered by Start, so End addresses the section that was actually modified even if the
    /// hierarchy has changed in between.
    /// </summary>
    IModifiedOutputMeasurementSection ModifiedOutputMeasurementSection;
    private WindowlessContainer m_wc;

    public ZoomautomatikState(WindowlessContainer wc)
        {
        m_wc = wc;
        }

    static IModifiedOutputMeasurementSection GetModifiedOutputMeasurementSection(WindowlessComponent wc)
        {
        // A null component yields null instead of searching for a parent.
        if (wc != null)
            {
            return (WindowlessComponentExtensionMethods.FindTypedParent<IModifiedOutputMeasurementSection>(wc));
            }
        else
            {
            return null;
            }
        }

    public void StartModifiedBaseSignatureScaleAdaption(float faktor)
        {
        // Without an output measurement component Start returns at once and leaves the remembered
        // section unchanged.
        IOutputMeasurementComponent omm = m_wc.GetOutputMeasurementComponent();

        if (omm == null)
            return;

        ModifiedOutputMeasurementSection = GetModifiedOutputMeasurementSection(m_wc);
        if (ModifiedOutputMeasurementSection != null)
            {
            // Example: a current value of 2 and a faktor of 1.5 start a modified value of 3.
            ModifiedOutputMeasurementSection.StartModifiedVirtualUnitsPerRealUnit(omm.VirtualUnitsPerRealUnit * faktor);
            }
        }

    public void EndModifiedBaseSignatureScaleAdaption()
        {
        // When Start found no section this only clears the field; clearing it means a second End
        // call does nothing.
        if (ModifiedOutputMeasurementSection != null)
            {
            ModifiedOutputMeasurementSection.EndModifiedVirtualUnitsPerRealUnit();
            }
        ModifiedOutputMeasurementSection = null;
        }
    }
