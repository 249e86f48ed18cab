/*
 * A map scale decoration and the scale bar it uses. The scale creates an EMScaleBar through
 * InternalCreateScaleBar. Like the RTF element, it keeps exclusive and uniform visibility group
 * names, which are read from and written to XML attributes ahead of the base class data. The bar
 * converts a length in map meters into its own coordinates. When it sits on a different control
 * than its master, it routes that length through both elements' transforms and their roots instead
 * of using the base conversion.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Printing;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using System;
using System.Drawing;
using System.Xml;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [BriveVik.Common.Help.LTHelp("KmSkala")]
    [System.ComponentModel.Editor(typeof(PropertyPageEditors.EMScaleEditor), typeof(WinformsPropertyPageEditor))]
    public class EMScale : BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale, IVisibilityGroup
    {
        public EMScale()
            : base()
        {
            // Appends " 1" to the caption the base constructor set, so a base caption "X" becomes
            // "X 1".
            this.Caption = Caption + " 1";
        }

        /// <summary>
        /// Factory hook. Returning the subclass makes the scale use the conversion overridden in
        /// EMScaleBar below.
        /// </summary>
        protected override ScaleBar InternalCreateScaleBar()
        {
            return new EMScaleBar();
        }

        #region GroupExclusive and GroupUniform

        private string _GroupExclusive;
        public const string DefaultVisibilityGroup = null;

        public string GroupExclusive
        {
            get
            {
                return _GroupExclusive;
            }
            set
            {
                var oldValue = _GroupExclusive;
                _GroupExclusive = value;

                // A notification is raised only on a real change. Assigning an equal string leaves
                // listeners untouched.
                if (_GroupExclusive != oldValue)
                {
                    RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", oldValue, _GroupExclusive);
                }
            }
        }

        private string _GroupUniform;
        public string GroupUniform
        {
            get
            {
                return _GroupUniform;
            }
            set
            {
                var oldValue = _GroupUniform;

                _GroupUniform = value;

                if (_GroupUniform != oldValue)
                {
                    RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", oldValue, _GroupUniform);
                }
            }
        }
        #endregion

        #region ReadXml and WriteXml

        public override void ReadXml(XmlReader reader)
        {
            var hlp = new LTXmlReaderHelper(reader);

            // The attributes are read before the child elements. Absent attributes give null, and
            // the fields are set directly, so no change notifications fire while loading.
            _GroupExclusive = hlp.GetAttribute("GroupExclusive", (string)null);
            _GroupUniform = hlp.GetAttribute("GroupUniform", (string)null);

            hlp.ReadElements(base.ReadXml);
        }


        public override void WriteXml(XmlWriter writer)
        {
            var hlp = new LTXmlWriterHelper(writer);
            // Mirrors ReadXml: the group attributes come first, and the base class data follows
            // through WriteBaseClass.
            hlp.WriteAttributeString("GroupExclusive", _GroupExclusive, null, false);
            hlp.WriteAttributeString("GroupUniform", _GroupUniform, null, false);
            hlp.WriteBaseClass(base.WriteXml);
        }
        #endregion
    }

    public class EMScaleBar : BriveVik.WindowlessComponents.Special.Predefined.Decoration.ScaleBar
    {
        protected override float MapMeterToThisKoord(float fMapMeter)
        {
            // With no master, or when bar and master share one control, both use the same
            // coordinate space, so the base conversion applies.
            if ((this.Master == null) || (this.Control == this.Master.Control))
            {
                return base.MapMeterToThisKoord(fMapMeter);
            }
            else
            {
                // Builds a rectangle whose width and height are the map length in the master's
                // coordinates. For example, 0.002 coordinates per meter times 500 m gives a width
                // of 1.
                BriveVik.Drawing.RectangleF oMaster = new BriveVik.Drawing.RectangleF(0, 0,
                        (float)(this.Master.CoordinatesPerMeterX * fMapMeter),
                        (float)(this.Master.CoordinatesPerMeterY * fMapMeter));
                // Both the bar's control and the master's control must be PaperBasedContainerCtrl;
                // otherwise an exception stops the conversion.
                if (!(this.Control is BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl))
                    throw new Exception("EMScaleBar.MapMeterToThisKoord: Control ist keine PaperBasedContainerCtrl");
                if (!(this.Master.Control is BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl))
                    throw new Exception("EMScaleBar.MapMeterToThisKoord: Control ist keine PaperBasedContainerCtrl");
                // The master's composite transform followed by the inverse of the master root's
                // transform maps master coordinates into root space.
                var oMasterTransform = this.Master.CompositeTransform;
                oMasterTransform.Multiply(this.Master.Root.InverseTransform, MatrixOrder.Append);
                oMaster = oMaster.TransformRect(oMasterTransform);
                // The root transform followed by this bar's inverse composite transform then maps
                // root space into the bar's own coordinates.
                var oThisTransform = this.InverseCompositeTransform;
                oThisTransform.Multiply(this.Root.Transform, MatrixOrder.Prepend);
                oMaster = oMaster.TransformRect(oThisTransform);
                // Only the width is returned. The height, computed from the Y factor, goes unused.
                return oMaster.Width;
            }
        }
    }
}
