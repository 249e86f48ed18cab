/*
 * Enumerations for which parts of a graphics state are saved and how restored state is used;
 * MatrixModified has the same value as UseRestoredProperties.
 */
namespace BriveVik.Drawing {
    public enum GraphicsStateExTypes {
        SaveAll,
        SaveClip,
        SaveTransform
    }

    public enum GraphicsStateModes {
        UseGraphicsState,
        UseRestoredProperties,
        MatrixModified = UseRestoredProperties
    }
}
