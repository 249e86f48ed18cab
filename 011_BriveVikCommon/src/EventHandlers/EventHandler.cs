/*
 * Shared event vocabulary: an action-phase enum, delegates for actions, typed and untyped property
 * changes and errors, and an error-processing enum.
 */
namespace BriveVik.Common.EventHandlers
{
    public enum ComponentAction
    {
        BeginAction,
        EndAction,
        CancelAction,
        /// <summary>
        /// Begin, End and Cancel reuse the values 0, 1 and 2 of the longer names, so both spellings
        /// compare equal.
        /// </summary>
        Begin = BeginAction,
        End = EndAction,
        Cancel = CancelAction
    }

    public delegate void ComponentActionEventHandler(ComponentAction ca, string description);
    public delegate void LTPropertyChangedEventHandler<T>(object sender, LTPropertyChangedArgs<T> args);
    public delegate void ComponentPropertyChangedEventHandler(object child, string property, object oldVal, object newVal);

    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
    public enum ErrorProcessingOptions
    {
        Throw, Handled,

        // Further names the callers use for the values above.
        NotProccessed = Throw,
        ErrorProcessed = Handled, Held = Handled, Handled_KeineAuswirkungen = Handled
    }
}
