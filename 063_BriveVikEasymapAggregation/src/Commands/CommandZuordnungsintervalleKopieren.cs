/*
 * Shows the assignment intervals of the aggregation structure as a table in a one-page wizard
 * dialog from which the data can be copied. The page asks for its rows through ContentRequested,
 * passing a content mode. The handler answers with one of three lazy row sequences: intervals with
 * separate start and end, intervals in a single text field, or the intervals assigned to each
 * district. All three read AssignmentIntervals of the current structure. Each row type registers
 * itself with LtPropertySpecTypeDescriptionProvider, and its LTPropertyRes attributes supply the
 * column captions and order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Aggregation;
using BriveVik.Easymap.Aggregation.Commands.Extras.UI;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("12a_Tabellen")]
    [CommandOrdinal(1)]
    [HideInMainMenu]
    [ZeigeZuordnungCaptionInMainMenuAuswahl()]
    class CommandZuordnungsintervalleKopieren : AggregationStructureCommand
    {
        public CommandZuordnungsintervalleKopieren(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, ToCmdName(Command_Resources.Kat_Tabellen, Command_Resources.CommandZuordnungsintervalleKopierenDesc + "..."))
        {
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.Zuordnungsintervalle;
        }

        /// <summary>
        /// Defers to the base class unchanged.
        /// </summary>
        protected override bool CalcVisible
        {
            get
            {
                return base.CalcVisible;
            }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
            {
                return;
            }

            // The dialog needs an owner window. Without one the command returns without showing
            // anything.
            if (commandExecuteArgs.GetParentWindow() == null)
            {
                return;
            }

            // The dialog offers only a close button, takes its title from the page caption and
            // uses the command's type name as the help key.
            WizardDialog dlg = new WizardDialog();
            dlg.SetHelpProvider(this.GetType().Name);
            dlg.SetShowCloseOnly();
            dlg.UsePageCaptionAsTitle = true;


            PageZuordnungsintervalle page = new PageZuordnungsintervalle();
            // The handler is attached before the page is added and shown, so every content request
            // the page raises reaches page_ContentRequested. The page starts in the single-field
            // interval mode.
            page.ContentRequested += this.page_ContentRequested;

            page.ContentMode = PageZuordnungsintervalle.ContentModes.ZuordnungsintervalleEinFeld;

            dlg.Pages.Add(page);

            // ShowDialog blocks until the dialog closes, and only then is the dialog disposed.
            dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
            dlg.Dispose();

        }

        /// <summary>
        /// Chooses the row source by the requested mode. A mode not listed here leaves
        /// e.TabularData unchanged.
        /// </summary>
        void page_ContentRequested(object sender, PageZuordnungsintervalle.ContentRequestedEventArgs e)
        {
            if (e.ContentMode == PageZuordnungsintervalle.ContentModes.Zuordnungsintervalle)
            {
                e.TabularData = GetZuordnungsintervalle();
            }
            else if (e.ContentMode == PageZuordnungsintervalle.ContentModes.ZuordnungsintervalleEinFeld)
            {
                e.TabularData = GetZuordnungsintervalleEinFeld();
            }
            else if (e.ContentMode == PageZuordnungsintervalle.ContentModes.Distriktzusammensetzung)
            {
                e.TabularData = GetDistriktzusammensetzungen();
            }
        }

        /// <summary>
        /// Gibt die Bezeichnungen der Gebiete zu den angegebenen Schlüsseln zurück, als getrennte Liste
        /// </summary>
        string GetNames(IEnumerable<object> aggs)
        {
            // Looks up each key in the structure's Elements and takes its Name when the element
            // implements INameProperty, null otherwise. Null and DBNull names are filtered out,
            // and the rest are joined by SeparatedList.Calc, whose result is cast to string.
            return (string)new SeparatedList().Calc(aggs.Select(_key =>
            {
                var sn = ((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur).Elements[_key] as INameProperty;

                if (sn != null)
                {
                    return sn.Name;
                }
                else
                {
                    return null;
                }

            }).Where(_s => !_s.IsNullOrDBNull()));
        }


        /// <summary>
        /// Only a value equal to the empty string becomes null; any other value, including null, is
        /// returned as is. This lets an empty joined key list appear as no value.
        /// </summary>
        private static object StringEmptyToNull(object o)
        {
            if (object.Equals(o, string.Empty))
            {
                return null;
            }

            return o;
        }


        /// <summary>
        /// Iterator that yields one row per interval, built lazily as the table enumerates it. The
        /// row holds the start, the end, the joined aggregate keys and the joined names. One
        /// SeparatedList is reused for all rows.
        /// </summary>
        private IEnumerable<_Zuordnungsintervall> GetZuordnungsintervalle()
        {
            var sepList = new SeparatedList();

            foreach (var zi in AssignmentIntervals.GetAssignmentIntervals((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur))
            {
                _Zuordnungsintervall res = new _Zuordnungsintervall(zi.BausteinVon,
                                                                    zi.BausteinBis,
                                                                    StringEmptyToNull(sepList.Calc(zi.Aggregates)),
                                                                    GetNames(zi.Aggregates));
                yield return res;
            }
        }

        /// <summary>
        /// Same source and key/name columns as GetZuordnungsintervalle, but the row merges start
        /// and end into one text column.
        /// </summary>
        private IEnumerable<_ZuordnungsintervallEinFeld> GetZuordnungsintervalleEinFeld()
        {
            var sepList = new SeparatedList();

            foreach (var zi in AssignmentIntervals.GetAssignmentIntervals((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur))
            {
                _ZuordnungsintervallEinFeld res = new _ZuordnungsintervallEinFeld(zi.BausteinVon,
                                                                                  zi.BausteinBis,
                                                                                  StringEmptyToNull(sepList.Calc(zi.Aggregates)),
                                                                                  GetNames(zi.Aggregates));
                yield return res;
            }
        }

        /// <summary>
        /// Yields one row per district composition whose element is an AggregationStructureElement.
        /// A district is left out only when its key is DBNull and it has no assigned intervals.
        /// </summary>
        private IEnumerable<_Distriktzusammensetzung> GetDistriktzusammensetzungen()
        {
            foreach (var dist in AssignmentIntervals.GetDistrictCompositions((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur))
            {
                var element = ((BriveVik.Maps.Aggregation.Physical.AggregationStructure)this.Struktur).Elements[dist.Aggregate] as BriveVik.Maps.Aggregation.Elements.AggregationStructureElement;

                if (element != null)
                {
                    if (!(element.Key is DBNull) || dist.AssignmentIntervals.FirstOrDefault() != null)
                    {
                        StringBuilder zuordnungsIntervalle = new StringBuilder();

                        // Intervals are joined with the current UI culture's list separator plus a
                        // space. A range shows as "from-to", and a single block shows its number
                        // alone; for example (1,5) and (7,7) with ";" become "1-5; 7". With no
                        // intervals the text is the KeineBausteine resource in parentheses.
                        if (dist.AssignmentIntervals.FirstOrDefault() != null)
                        {
                            bool firstPass = true;

                            foreach (var zi in dist.AssignmentIntervals)
                            {
                                if (!firstPass)
                                {
                                    zuordnungsIntervalle.Append(CultureInfo.CurrentUICulture.TextInfo.ListSeparator + " ");
                                }

                                if (!object.Equals(zi.BausteinVon, zi.BausteinBis))
                                {
                                    zuordnungsIntervalle.AppendFormat("{0}-{1}", zi.BausteinVon, zi.BausteinBis);
                                }
                                else
                                {
                                    zuordnungsIntervalle.AppendFormat("{0}", zi.BausteinVon);
                                }

                                firstPass = false;
                            }
                        }
                        else
                        {
                            zuordnungsIntervalle.AppendFormat("({0})", Command_Resources.KeineBausteine);
                        }

                        _Distriktzusammensetzung res = new _Distriktzusammensetzung(element.Key,
                                                                                    element.Name,
                                                                                    zuordnungsIntervalle.ToString());
                        yield return res;
                    }
                }
            }
        }

        /// <summary>
        /// Row type with separate start and end columns. The static constructor registers the type
        /// with LtPropertySpecTypeDescriptionProvider once, before first use. Order in
        /// LTPropertyRes puts the area number first and the interval end last.
        /// </summary>
        [DefaultResourceClass(typeof(Command_Resources))]
        class _Zuordnungsintervall
        {
            static _Zuordnungsintervall()
            {
                LtPropertySpecTypeDescriptionProvider.Register(typeof(_Zuordnungsintervall));
            }

            public _Zuordnungsintervall(object from, object to, object assign, string assignName)
            {
                From = from;
                To = to;
                Assign = assign;
                AssignName = assignName;
            }

            [LTPropertyRes("Gebietsnummer", Order = 1)]
            public object Assign { get; internal set; }
            [LTPropertyRes("Gebietsname", Order = 2)]
            public string AssignName { get; internal set; }
            [LTPropertyRes("BausteinIntervallStart", Order = 3)]
            public object From { get; internal set; }
            [LTPropertyRes("BausteinIntervallEnde", Order = 4)]
            public object To { get; internal set; }

        }

        [DefaultResourceClass(typeof(Command_Resources))]
        class _ZuordnungsintervallEinFeld
        {
            static _ZuordnungsintervallEinFeld()
            {
                LtPropertySpecTypeDescriptionProvider.Register(typeof(_ZuordnungsintervallEinFeld));
            }

            public _ZuordnungsintervallEinFeld(object from, object to, object assign, string assignName)
            {
                // object.Equals compares boxed values by value, so from 12 and to 12 give "12",
                // while from 3 and to 8 give "3-8".
                if (object.Equals(from, to))
                {
                    this.Intervall = from.ToString();
                }
                else
                {
                    this.Intervall = string.Format("{0}-{1}", from, to);
                }

                Assign = assign;
                AssignName = assignName;
            }

            [LTPropertyRes("Gebietsnummer", Order = 1)]
            public object Assign { get; internal set; }
            [LTPropertyRes("Gebietsname", Order = 2)]
            public string AssignName { get; internal set; }
            [LTPropertyRes("BausteinIntervall", Order = 3)]
            public string Intervall { get; internal set; }


        }

        [DefaultResourceClass(typeof(Command_Resources))]
        class _Distriktzusammensetzung
        {
            /// <summary>
            /// Registers this row type the same way as the other two, so its number, name and
            /// block-list columns get their resource captions.
            /// </summary>
            static _Distriktzusammensetzung()
            {
                LtPropertySpecTypeDescriptionProvider.Register(typeof(_Distriktzusammensetzung));
            }

            public _Distriktzusammensetzung(object assign, string assignName, string intervals)
            {
                Assign = assign;
                AssignName = assignName;
                Intervals = intervals;
            }

            [LTPropertyRes("Gebietsnummer", Order = 1)]
            public object Assign { get; set; }
            [LTPropertyRes("Gebietsname", Order = 2)]
            public string AssignName { get; internal set; }
            [LTPropertyRes("ZugeordneteBausteine", Order = 3)]
            public string Intervals { get; set; }

        }
    }
}
