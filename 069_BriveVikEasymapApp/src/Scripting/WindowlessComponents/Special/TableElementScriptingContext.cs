/*
 * Scripting context for a table element that adds a Table property wrapping the element's data
 * source, with Tabelle as an alias. The static constructor registers the type with
 * LtPropertySpecTypeDescriptionProvider before the type is first used. Dispose releases the
 * wrapper after the base cleanup. GetDefaultHeaderMakroText chooses the default header macro text
 * by the UI language.
 */
namespace BriveVik.Easymap.App.Scripting.WindowlessComponents.Special
{
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Data.Common.Scripting;
    using Doc;
    using Scripting;
    using WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined.Table;

    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.WindowlessComponents.Special.Scripting_Special_Resources")]
    class TableElementScriptingContext : HeaderedGridScriptingContext
    {
        static TableElementScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TableElementScriptingContext));
        }

        #region CTOR

        /// <summary>CTOR used for export scripting context.</summary>
        public TableElementScriptingContext(EMDocument doc, TableElement tabelle)
            : base(doc, tabelle)
        {
            // Only an ILTComponent data source gets a wrapper. Any other source, including null,
            // leaves Table null, so Tabelle and Dispose can see null.
            if (tabelle.DataSource is BriveVik.Common.ComponentModel.ILTComponent)
                this.Table = new LTComponentScriptingContext(this, (BriveVik.Common.ComponentModel.ILTComponent)tabelle.DataSource);
        }
        #endregion

        #region Properties

        /// <summary>The table used.</summary>
        [BriveVik.Common.PropertyGrid.LTPropertyRes("P_Table")]
        [System.ComponentModel.Category("")]
        [Syntax("Tabelle")]
        [SyntaxEn("Table")]
        public LTComponentScriptingContext Table
        {
            get;
            private set;
        }

        /// <summary>The table used.</summary>
        public LTComponentScriptingContext Tabelle
        {
            get
            {
                return Table;
            }
        }
        #endregion

        #region Overriden
        /// <summary>Disposes the scripting context.</summary>
        public override void Dispose()
        {
            base.Dispose();

            // The guard is needed because Table stays null when the data source is not an
            // ILTComponent.
            if (Table != null)
                Table.Dispose();
        }
        #endregion

        #region Some Statics
        /// <summary>Returns the default value of the header text.</summary>
        public static string GetDefaultHeaderMakroText(TableElement te)
        {
            // A German UI culture gets the German Syntax names, Tabelle and Bezeichnung. Every
            // other language, for example "en" or "fr", falls through to {Table.Caption}.
            if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                return "{Tabelle.Bezeichnung}";
            return "{Table.Caption}";
        }
        #endregion
    }
}
