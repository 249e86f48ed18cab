/*
 * Pairs of check and perform methods for resetting locations, text, scale-dependent styles or a
 * whole object, plus a way to get an object for property display.
 */
namespace BriveVik.Common.Interfaces {
    public interface ILocationResetable {
        bool CanResetLocations();

        bool ResetLocations();
    }

    public interface IPropertyObjectProvider {
        object GetPropertyObject();
    }

    public interface IResetable {
        bool Reset();

        bool CanReset();
    }

    public interface IScaleDependentStylesResetable {
        bool CanResetScaleDependentStyles();

        bool ResetScaleDependentStyles();
    }

    public interface ITextResetable {
        bool CanResetText();

        bool ResetText();
    }
}
