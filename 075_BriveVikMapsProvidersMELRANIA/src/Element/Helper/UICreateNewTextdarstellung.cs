/*
 * Lets UI code supply new text and symbol representations without this assembly depending on it. A
 * caller asks through a static method, which raises the matching static event with an args object
 * carrying the layer, template, model representation and service provider. A handler creates the
 * representation and writes its index into CreatedDarstellung, or sets Cancel. The value 0xffff is
 * returned whenever nothing was created.
 */
using System.ComponentModel;
using BriveVik.BrinoVik;
using System;

namespace BriveVik.Maps.Providers.MELRANIA.Element.Helper
{
    public static class UICreateNewDarstellung
    {
        public static event UICreateNewTextdarstellungEventHandler CreateNewTextdarstellungRequested;
        public static ushort CreateNewTextdarstellung(MelraniaLogicalLayer logLayer, MGeoTemplate templ, MTextdarstellung vorlage, IServiceProvider serviceProvider)
        {
            // With no subscriber nothing can create a representation, so the 0xffff result is
            // returned at once.
            if (CreateNewTextdarstellungRequested == null) return 0xffff;
            var args = new UICreateNewTextdarstellungEventArgs(logLayer, templ, vorlage, serviceProvider);
            // The sender is null because the event is static. With several subscribers, all of
            // them run on the same args, and the last one to set CreatedDarstellung or Cancel
            // decides the result.
            CreateNewTextdarstellungRequested(null, args);
            // A handler that neither cancels nor sets an index still yields 0xffff, because the
            // args start with that value.
            if (!args.Cancel) return args.CreatedDarstellung;
            return 0xffff;
        }
        public static event UICreateNewSymboldarstellungEventHandler CreateNewSymboldarstellungRequested;
        public static ushort CreateNewSymboldarstellung(MelraniaLogicalLayer logLayer, MGeoTemplate templ, MSymboldarstellung vorlage, IServiceProvider serviceProvider)
        {
            if (CreateNewSymboldarstellungRequested == null) return 0xffff;
            var args = new UICreateNewSymboldarstellungEventArgs(logLayer, templ, vorlage, serviceProvider);
            CreateNewSymboldarstellungRequested(null, args);
            if (!args.Cancel) return args.CreatedDarstellung;
            return 0xffff;
        }
    }
    /// <summary>
    /// Holds the request data for a new text representation. The handler reads the read-only inputs
    /// and reports back through CreatedDarstellung and Cancel.
    /// </summary>
    public class UICreateNewTextdarstellungEventArgs : CancelEventArgs
    {
        public UICreateNewTextdarstellungEventArgs(MelraniaLogicalLayer logicalLayer, MGeoTemplate template, MTextdarstellung vorlage, IServiceProvider serviceProvider)
        {
            LogicalLayer = logicalLayer;
            Template = template;
            Vorlage = vorlage;
            ServiceProvider = serviceProvider;

            // Starts at 0xffff, so that an untouched args object reads as "nothing created".
            this.CreatedDarstellung = 0xffff;
        }
        public MelraniaLogicalLayer LogicalLayer { get; private set; }
        public MGeoTemplate Template { get; private set; }
        public MTextdarstellung Vorlage { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }
        public ushort CreatedDarstellung { get; set; }
    }
    /// <summary>
    /// Holds the same request data and results as the text variant, but carries a symbol
    /// representation as the model.
    /// </summary>
    public class UICreateNewSymboldarstellungEventArgs : CancelEventArgs
    {
        public UICreateNewSymboldarstellungEventArgs(MelraniaLogicalLayer logicalLayer, MGeoTemplate template, MSymboldarstellung vorlage, IServiceProvider serviceProvider)
        {
            LogicalLayer = logicalLayer;
            Template = template;
            Vorlage = vorlage;
            ServiceProvider = serviceProvider;
            this.CreatedDarstellung = 0xffff;
        }
        public MelraniaLogicalLayer LogicalLayer { get; private set; }
        public MGeoTemplate Template { get; private set; }
        public MSymboldarstellung Vorlage { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }
        public ushort CreatedDarstellung { get; set; }
    }
}
