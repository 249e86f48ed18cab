/*
 * Supplies the list of boundary choices for a document and lets the user pick one. The list always
 * starts with a definition that has no shape. It continues with one definition per GeographicArea,
 * built from the current viewport, and one per area layer that has a non-empty invariant mask. A
 * current value that matches no entry is added at the end. The combobox extensions and
 * Helper.AskShowUI present this list, GetProjectedShape converts a chosen shape into a target
 * spatial reference, and Create maps a shape back to its matching entry. Every match uses
 * BegrenzungDefinitionEqualityComparer.Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Textfields;
using System.Windows.Forms;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen
{
    static class BegrenzungFestlegenCombobox
    {
        /// <summary>
        /// Fills the box without a current value, so nothing is appended. It preselects the first
        /// item, the entry without a shape. A null document leaves the combobox untouched.
        /// </summary>
        public static void FillBegrenzungItems(this TypeDescriptionComboBox comboBox, EMDocument doc)
        {
            if (doc == null)
            {
                return;
            }
            Helper h = new Helper(doc);
            var color = h.GetBegrenzungen(null);
            comboBox.DataSource = color;
            comboBox.SelectedItem = color.FirstOrDefault();
        }

        public static BegrenzungDefinition GetSelectedBegrenzung(this TypeDescriptionComboBox comboBox)
        {
            BegrenzungDefinition bd = comboBox.SelectedItem as BegrenzungDefinition;
            return bd;
        }

        public static PolyPolygonF GetSelectedBegrenzung(this TypeDescriptionComboBox comboBox, SpatialReference spatialReference)
        {
            BegrenzungDefinition bd = comboBox.SelectedItem as BegrenzungDefinition;
            // Returns null when nothing is selected or the selection has no shape; otherwise the
            // shape projected into spatialReference.
            return Helper.GetProjectedShape(bd, spatialReference);
        }

        public static BegrenzungDefinition GetSelectedBegrenzungDefinition(this TypeDescriptionComboBox comboBox)
        {
            BegrenzungDefinition bd = comboBox.SelectedItem as BegrenzungDefinition;
            return bd;
        }

        public static void SetSelectedBegrenzung(this TypeDescriptionComboBox comboBox, PolyPolygonF value, SpatialReference spatialReference)
        {
            comboBox.SetSelectedBegrenzung(
                new BegrenzungDefinition()
                {
                    Shape = value,
                    ProjectionSettings = spatialReference
                });
        }
        /// <summary>
        /// A null value is replaced by a definition without a shape, which matches the first list
        /// entry because the comparer treats two null shapes as equal. If nothing matches,
        /// SelectedItem becomes null.
        /// </summary>
        public static void SetSelectedBegrenzung(this TypeDescriptionComboBox comboBox, BegrenzungDefinition value)
        {
            if (value == null)
            {
                value = new BegrenzungDefinition();
            }
            comboBox.SelectedItem = comboBox.DataSource.Cast<BegrenzungDefinition>().Where(_bd => BegrenzungDefinitionEqualityComparer.Instance.Equals(_bd, value)).FirstOrDefault();
        }
    }

    class Helper
    {
        public Helper(EMDocument doc)
        {
            this.Document = doc;
        }

        public EMDocument Document { get; private set; }

        static BegrenzungDefinition ToBegrenzungDefinition(GeographicArea ga)
        {
            // Segments are a tenth of the viewport's shorter side; bounds 800 wide and 600 high
            // give a segment length of 60.
            float segmentLength = Math.Min(ga.Viewport.Bounds.Width, ga.Viewport.Bounds.Height) / 10f;
            var b = new BegrenzungDefinition();
            b.Caption = string.Format("{0} {1}", ga.Caption, Command_Resources.AktuellerAusschnitt);
            using (PolygonF polygon = new PolygonF(ga.Viewport.Corners))
            {
                b.Shape = (PolyPolygonF)polygon.Partition(segmentLength);
            }
            b.ProjectionSettings = ga.ProjectionSettings;
            return b;
        }

        IEnumerable<BegrenzungDefinition> GetBegrenzungenKarten()
        {
            return Document.NodeManager.FindByType<GeographicArea>(false)
                .Select(ToBegrenzungDefinition);
        }

        static BegrenzungDefinition ToBegrenzungDefinition(GeographicLayer gl)
        {
            // Layers are skipped, returning null, if their logical layer is not an area layer, if
            // they are analysis layers, or if they lack a mask provider or mask.
            if (!(gl.LogicalLayer is ILogicalAreaLayer))
            {
                return null;
            }
            if (gl is IAnalysisLayer)
            {
                return null;
            }
            IInvariantMaskProvider iInvariantMaskProvider = gl.LogicalLayer as IInvariantMaskProvider;
            if (iInvariantMaskProvider == null)
            {
                return null;
            }
            IMask mask = iInvariantMaskProvider.GetMask();
            if (mask == null)
            {
                return null;
            }

            var b = new BegrenzungDefinition();
            b.Caption = string.Format("{0} {1}", gl.Caption, Command_Resources.Kontur);
            b.Shape = mask.Mask;
            b.ProjectionSettings = gl.LogicalLayer.ProjectionSettings;
            // Stays null unless the logical layer also implements IDistanceMatrixFileProvider.
            b.DistanceMatrixFileProvider = gl.LogicalLayer as IDistanceMatrixFileProvider;
            if (b.Shape != null && gl.Mask != null)
            {
                // The layer's own mask narrows the contour to the intersection of both shapes.
                b.Shape = b.Shape & gl.Mask.Mask;
            }
            // An intersection that is empty yields null, so the entry is dropped.
            if (b.Shape != null && !b.Shape.IsEmpty)
            {
                return b;
            }
            return null;
        }

        IEnumerable<BegrenzungDefinition> GetBegrenzungenFlaechenebenen()
        {
            // The Where step removes the nulls returned for layers that supply no contour.
            return Document.NodeManager.FindByType<GeographicLayer>(false)
                .Select(ToBegrenzungDefinition)
                .Where(ConversionExtensions.IsNotNullOrDBNull);
        }

        public IEnumerable<BegrenzungDefinition> GetBegrenzungen(PolyPolygonF currentValue, SpatialReference currentProjectionSettings)
        {
            // Passing null means no current value, so no extra entry is appended.
            if (currentValue == null)
            {
                return GetBegrenzungen(null);
            }
            return GetBegrenzungen(
                new BegrenzungDefinition()
                {
                    Shape = currentValue,
                    ProjectionSettings = currentProjectionSettings
                });
        }

        // der aktuelle Wert ist ggf. null; wenn er nicht gefunden wird, wird er hinten angehängt
        public IEnumerable<BegrenzungDefinition> GetBegrenzungen(BegrenzungDefinition current)
        {
            EMDocument doc = Document;
            // With no document the sequence is empty, without even the shapeless first entry.
            if (doc != null)
            {
                bool containsCurrent = false;
                BegrenzungDefinitionEqualityComparer cmp=BegrenzungDefinitionEqualityComparer.Instance;
                BegrenzungDefinition bdFirst = new BegrenzungDefinition();
                bdFirst.Caption = Command_Resources.BoundingBoxOfPoints;
                bdFirst.Shape = (PolyPolygonF)null;
                bdFirst.ProjectionSettings = null;
                // containsCurrent collects matches from every yielded entry. Since this is an
                // iterator, the append decision only runs once a consumer has enumerated every
                // entry.
                containsCurrent |= cmp.Equals(bdFirst, current);
                yield return bdFirst;

                // Union drops duplicates by the definitions' default equality, not by the boundary
                // comparer.
                var eigenschaften = from be in GetBegrenzungenKarten().Union(GetBegrenzungenFlaechenebenen())
                                    select be;

                foreach (BegrenzungDefinition bigDefinition in eigenschaften)
                {
                    containsCurrent |= cmp.Equals(bigDefinition, current);
                    yield return bigDefinition;
                }

                if (containsCurrent)
                {
                    yield break;
                }

                // wenn noch nicht gefunden alten Wert hinzufügen
                if (current != null)
                {
                    // A fresh definition shares the current shape and reference but gets the
                    // caption for the current setting.
                    BegrenzungDefinition bdLast = new BegrenzungDefinition();
                    bdLast.Caption = string.Format("({0})", Command_Resources.AktuelleEinstellung);
                    bdLast.Shape = current.Shape;
                    bdLast.ProjectionSettings = current.ProjectionSettings;
                    yield return bdLast;
                }
            }
        }

        public static PolyPolygonF GetProjectedShape(BegrenzungDefinition b, SpatialReference spatialReference)
        {
            if (b == null || b.Shape == null)
            {
                return null;
            }
            TraceHelper.Assert(spatialReference != null && b.ProjectionSettings != null);
            // Without either reference the shape cannot be reprojected and is returned as it is.
            if (spatialReference == null || b.ProjectionSettings == null)
            {
                return b.Shape;
            }
            // Equal references skip the transformation and return the stored shape itself.
            if (ProjectionComparer.Instance.Equals(spatialReference, b.ProjectionSettings))
            {
                return b.Shape;
            }
            Projection.Projection p = ProjectionCache.Instance.Get(b.ProjectionSettings, spatialReference);
            return b.Shape.Transform(p);
        }

        public BegrenzungDefinition AskShowUI(IWin32Window parentWindow, string dlgCaption, BegrenzungDefinition current)
        {
            Helper h = new Helper(Document);
            // Built with current, so an unmatched non-null current is present as the last entry
            // and can be preselected below.
            var eigenschaften = h.GetBegrenzungen(current).ToArray();

            SelectTreeItem sel = new SelectTreeItem(typeof(LTComponent), eigenschaften);
            sel.ApplyPageCaption = false;
            sel.Caption = Command_Resources.BegrenzungAmKartenrandEinstellen;
            sel.ApplyPageDescription = false;
            sel.Description = Command_Resources.CommandBegrenzungDerRootPunkteFestlegenDesc;
            sel.ApplyPageImage = false;
            sel.Title = sel.Caption;
            sel.SetHelpProvider(this.GetType().Name);
            sel.Page.Fill();
            // Preselects the entry equal to current. Because the appended copy shares current's
            // shape and reference, it matches when no earlier entry does.
            sel.SelectedObject = eigenschaften.Where(_b => BegrenzungDefinitionEqualityComparer.Instance.Equals(current, _b)).FirstOrDefault();

            string hintText = string.Format(Command_Resources.CommandBegrenzungDerRootPunkteFestlegenHint, dlgCaption);
            HintPanel hintPanel = new HintPanel(hintText, MessageBoxIcon.Information);
            hintPanel.Dock = DockStyle.Bottom;
            sel.Pages[0].Controls.Add(hintPanel);
            hintPanel.BringToFront();

            // Cancelling returns current unchanged; OK returns the selected object, or null if
            // none is selected.
            if (sel.ShowDialog(parentWindow) != DialogResult.OK)
            {
                return current;
            }
            BegrenzungDefinition selectedProperties = sel.SelectedObject as BegrenzungDefinition;
            return selectedProperties;
        }

        public static BegrenzungDefinition Create(PolyPolygonF begrenzung, SpatialReference sr, EMDocument doc)
        {
            var current = new BegrenzungDefinition()
            {
                Shape = begrenzung,
                ProjectionSettings = sr,
            };
            Helper h = new Helper(doc);
            // Returns the matching list entry so its caption and distance matrix provider are
            // kept. A null shape matches the first entry, for example, while a shape that matches
            // nothing returns the bare candidate.
            var first = h.GetBegrenzungen(null).Where(_b => BegrenzungDefinitionEqualityComparer.Instance.Equals(current, _b)).FirstOrDefault();
            if (first != null)
            {
                return first;
            }
            return current;
        }
    }
}
