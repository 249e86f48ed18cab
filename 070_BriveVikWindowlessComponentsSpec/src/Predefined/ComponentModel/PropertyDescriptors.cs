/*
 * Defines property descriptors that add computed columns to a geographic layer's data source: the
 * latitude or longitude of each element's representative point, whether the element's generated
 * child is selected, and whether the element is partially visible. Each descriptor adds an
 * InitialTableVisibilityAttribute built with false to its attributes. RelatedPropertyAttribute
 * records which element properties a descriptor class depends on, and GetRelatedProperties reads
 * those names back. The coordinate descriptor goes from the data source to the geographic layer,
 * the logical layer and its projection settings. It caches the settings for each instance until
 * the data source raises ListChanged, and shares one cached WGS84 projection across all instances
 * under a static lock. Writing a coordinate converts the edited value back to map coordinates and
 * moves the element by the difference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Conversion;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.ComponentModel
{
    /// <summary>
    /// AllowMultiple lets one descriptor class name several related properties, as
    /// RepresentativePointPropertyDescriptor does with two.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    class RelatedPropertyAttribute : Attribute
    {
        #region public RelatedPropertyAttribute(string propertyName)

        public RelatedPropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        #endregion public RelatedPropertyAttribute( string propertyName)

        #region public string PropertyName { get; private set; }

        public string PropertyName { get; private set; }

        #endregion public string PropertyName { get; private set; }


        #region public static IEnumerable<string> GetRelatedProperties( object obj)

        /// <summary>
        /// obj.GetType() runs at call time, so a null obj throws at once. The attribute lookup
        /// includes inherited attributes, and the names are produced lazily when the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<string> GetRelatedProperties(object obj)
        {
            return (
                obj.GetType()
                    .GetCustomAttributes(typeof(RelatedPropertyAttribute), true)
                    .Cast<RelatedPropertyAttribute>()
                    .Select(_attrib => _attrib.PropertyName)
            );
        }

        #endregion public static IEnumerable<string> GetRelatedProperties( object obj)
    }

    [RelatedProperty("RepresentativePoint")]
    [RelatedProperty("ParentPlacement")]
    class RepresentativePointPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Lock object that guards the two static cache fields below, which every instance of this
        /// class shares.
        /// </summary>
        static object s_lookupLasProjection = new object();





        private CoordinateParts m_coord;
        private string m_displayName;

        /// <summary>
        /// Projection settings cached for this instance, filled on first use and cleared by
        /// ListChanged or when the logical layer is gone.
        /// </summary>
        private SpatialReference m_projSettings;
        /// <summary>
        /// One-entry static cache. It holds the settings last looked up and the projection built
        /// for them, and the lookup compares against it with ==.
        /// </summary>
        static private SpatialReference s_lastProjSettings;
        static private Projection.Projection s_lastProjection;

        /// <summary>
        /// Computed once in the constructor from the logical layer's element type, and read by
        /// IsReadOnly.
        /// </summary>
        private bool m_bPlacableObjects;

        /// <summary>
        /// Last IsReadOnly value pushed to the column, so FireIfReadOnlyChanged writes
        /// Column.ReadOnly only when the value changes.
        /// </summary>
        private bool m_bLastReadOnly;
        /// <summary>
        /// Converter for the fixed decimal coordinate format, returned by Converter.
        /// </summary>
        System.ComponentModel.TypeConverter m_converter;





        /// <summary>
        /// Selects which component of the transformed point this descriptor exposes: Lat reads Y
        /// and Lon reads X.
        /// </summary>
        public enum CoordinateParts
        {
            Lat = 0,
            Lon = 1,
        }

        #region public RepresentativePointPropertyDescriptor( GeographicLayerDataSource dataSource, CoordinateParts cp)

        /// <summary>
        /// The base name becomes "LatLon_Lat" or "LatLon_Lon", and the Column property finds the
        /// table column by matching this name. DataSource must be set first, because
        /// DetectPlacableObjects, IsReadOnly and AutoSetDisplayName all reach the layer through it.
        /// </summary>
        public RepresentativePointPropertyDescriptor(
            GeographicLayerDataSource dataSource,
            CoordinateParts cp
        )
            : base("LatLon_" + cp, null)
        {
            this.DataSource = dataSource;
            this.CoordinatePart = cp;

            m_converter = TypeConverterReplacement.GetSonderformatConverter(
                SonderformatType.Fixed_Dec_Coordinat_15_7
            );

            m_bPlacableObjects = DetectPlacableObjects();

            m_bLastReadOnly = IsReadOnly;


            AutoSetDisplayName();
            AppendInitialTableVisibilityAttribute();

            // Each list change clears the cached projection settings, so the next read takes them
            // from the logical layer again.
            if (DataSource != null)
                DataSource.ListChanged += new ListChangedEventHandler(DataSource_ListChanged);
        }

        #endregion public RepresentativePointPropertyDescriptor( GeographicLayerDataSource dataSource, CoordinateParts cp)


        private GeographicLayerDataSource DataSource { get; set; }

        void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            InvalidateCachedProjectionSettings();
        }

        public CoordinateParts CoordinatePart
        {
            get { return m_coord; }

            internal set { m_coord = value; }
        }

        public override string DisplayName
        {
            get { return m_displayName; }
        }


        #region private void AutoSetDisplayName()

        /// <summary>
        /// Area and border layers get the Resources.Zentralpunkt caption in front of the coordinate
        /// caption. Every other layer, and a null logical layer, gets the bare Lat or Lon caption.
        /// </summary>
        private void AutoSetDisplayName()
        {
            string coord =
                (CoordinatePart == CoordinateParts.Lat)
                    ? Resources.Col_Lat_Caption
                    : Resources.Col_Lon_Caption;

            if (LogicalLayer is ILogicalAreaLayer || LogicalLayer is ILogicalBorderLayer)
            {
                m_displayName = string.Format("{0} {1}", Resources.Zentralpunkt, coord);
            }
            else
            {
                m_displayName = coord;
            }
        }

        #endregion private void AutoSetDisplayName()




        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(ILayerElement); }
        }



        #region public override object GetValue( object component)

        /// <summary>
        /// Calculates Lat and Long, which are not directly stored in the AttributeTable, but are derived rather from x,y. So we calculate them here.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override object GetValue(object component)
        {
            // Every read checks whether LockChilds or placeability has changed the read-only
            // state, and updates the column's ReadOnly flag if it has.
            FireIfReadOnlyChanged();


            ILayerElement elem = component as ILayerElement;
            
            // Components that are not layer elements, and descriptors without a data source, give
            // DBNull rather than an error.
            if (elem == null || DataSource == null)
                return DBNull.Value;

            // An element from a different logical layer is treated as a usage error and throws,
            // while a missing projection only gives DBNull.
            if (elem.Layer != LogicalLayer)
                throw new InvalidOperationException("896785463: elem.Layer != LogicalLayer");

            Projection.Projection projToWgs = ProjectionToWgs;
			if(projToWgs==null)
				return DBNull.Value;

            PointF representativePoint = elem.RepresentativePoint;

            // The result has longitude in X and latitude in Y. For example, a point that maps to
            // (10.5, 95) has a latitude over 90 and gives DBNull below.
            PointF latLon = projToWgs.Transform(representativePoint);

            if (latLon.Y > 90 || latLon.Y < -90) // pole projection -> the result isn't valid. Invalidate the value here.
                return DBNull.Value;

            // The result is returned as a boxed float, which matches PropertyType Single.
            float ret = CoordinatePart == CoordinateParts.Lat ? latLon.Y : latLon.X;
            return ret;
        }

        #endregion public override object GetValue(Object component)


        #region public override bool IsReadOnly

        /// <summary>
        /// The value is read-only when the layer locks its children, or when the element type does
        /// not implement IPlaceable, even if the layer does not lock them.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                if (Layer != null && Layer.LockChilds)
                    return true;

                return (!m_bPlacableObjects);
            }
        }

        #endregion public override bool IsReadOnly

        /// <summary>
        /// Compares the current IsReadOnly value with the last one pushed. Only when they differ
        /// does it store the new value and update the matching column, if one exists.
        /// </summary>
        private void FireIfReadOnlyChanged()
        {
            if (IsReadOnly == m_bLastReadOnly)
                return;

            m_bLastReadOnly = IsReadOnly;
            if (Column != null)
                Column.ReadOnly = IsReadOnly;
        }

        /// <summary>
        /// Lazy cache: a null result from the logical layer is not stored, so the settings are
        /// asked for again on the next access.
        /// </summary>
        private SpatialReference LogicalLayer_ProjectionSettings
        {
            get
            {
                if (m_projSettings != null)
                    return m_projSettings;

                if (LogicalLayer == null)
                    return null;

                m_projSettings = LogicalLayer.ProjectionSettings;
                return m_projSettings;
            }
        }
        
        private void InvalidateCachedProjectionSettings()
        {
            m_projSettings = null;
        }

        /// <summary>
        /// Returns null when either the data source or its geographic layer is missing.
        /// </summary>
        private ILogicalLayer LogicalLayer
        {
            get
            {
                if (Layer == null)
                    return null;

                return Layer.LogicalLayer;
            }
        }

        #region private GeographicLayer Layer

        private GeographicLayer Layer
        {
            get
            {
                if (DataSource == null)
                    return null;

                return DataSource.GeographicLayer;
            }
        }

        #endregion private GeographicLayer Layer

        /// <summary>
        /// Linear search of the data source columns for the one whose InnerColumnName equals this
        /// descriptor's Name. It returns null when there is none.
        /// </summary>
        private Column Column
        {
            get
            {
                if (DataSource == null)
                    return default(Column);

                return this.DataSource.Columns.Where(_c => _c.InnerColumnName == this.Name)
                    .FirstOrDefault();
            }
        }
        
        /// <summary>
        /// Returns the projection from the layer's settings to WGS84, or null. When the logical
        /// layer is missing it also clears the per-instance settings cache.
        /// </summary>
        private Projection.Projection ProjectionToWgs
        {
            get
            {
                if (LogicalLayer == null)
                {
                    InvalidateCachedProjectionSettings();
                    return null;
                }


                if (LogicalLayer_ProjectionSettings == null)
                    return null;

                // The static entry holds only one settings object. If descriptors for layers A and
                // B alternate, each call replaces the entry and asks ProjectionCache again.
                lock (s_lookupLasProjection)
                {
                    if (LogicalLayer_ProjectionSettings == s_lastProjSettings)
                    {
                        return s_lastProjection;
                    }
                    s_lastProjSettings = LogicalLayer_ProjectionSettings;
                    try
                    {
                        // If the lookup throws, null is cached for these settings, so later calls
                        // with the same settings return null without retrying.
                        s_lastProjection = ProjectionCache.Instance.Get(
                            s_lastProjSettings,
                            SpatialReference.LatLonWGS84
                        );
                    }
                    catch
                    {
                        s_lastProjection = null;
                    }
                    return s_lastProjection;
                }
            }
        }



        #region private bool DetectPlacableObjects()

        /// <summary>
        /// GetInterface matches by the simple name "IPlaceable", so any interface with that name
        /// counts, whatever its namespace. A null logical layer or element type gives false.
        /// </summary>
        private bool DetectPlacableObjects()
        {
            if (LogicalLayer?.ElementType == null)
                return false;

            return (
                LogicalLayer.ElementType.GetInterface(typeof(IPlaceable).Name) != null
            );
        }

        #endregion DetectPlacableObjects( )

        public override Type PropertyType
        {
            get { return typeof(Single); }
        }

        public override void ResetValue(object component)
        {
            throw new InvalidOperationException();
        }

        #region public override void SetValue( object component, object value)

        /// <summary>
        /// Moves the element so that the edited coordinate takes the new value. The call returns
        /// silently when the component is not placeable, the move is not allowed, the value is not
        /// numeric or there is no projection. Any exception during the move is swallowed.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            ILayerElement elem = component as ILayerElement;
            
            if (elem == null || DataSource == null)
                return;

            if (elem.Layer != LogicalLayer)
                throw new InvalidOperationException("896785464: elem.Layer != LogicalLayer");

            Projection.Projection projToWgs = ProjectionToWgs;
            if (projToWgs == null)
                return;

            IPlaceable placeable = component as IPlaceable;
            if (placeable == null)
                return;

            if (!placeable.AllowMove())
                return;

            //try moving

            double pDouble;
            // Values that cannot be converted to double are ignored, and the element stays where
            // it is.
            if (!LTConvert.TryToDouble(value, out pDouble))
                return;

            try
            {
                PointF representativePoint = elem.RepresentativePoint;

                // The current point is converted to WGS84, only the edited axis is replaced, and
                // Retransform maps the result back to map coordinates.
                PointF latLon = projToWgs.Transform(representativePoint);

                // update lat lon value
                if (CoordinatePart == CoordinateParts.Lat)
                {
                    // The double is narrowed to float to fit the PointF component.
                    latLon.Y = (float)pDouble;
                }
                else
                {
                    latLon.X = (float)pDouble;
                }

                // get new representative position
                representativePoint = projToWgs.Retransform(latLon);

                // calculate the translation from the old to the new representative position

                float dx = representativePoint.X - elem.RepresentativePoint.X;
                // Example: with the current point at map (1000, 2000) and the retransformed point
                // at (1000, 2110), the delta is (0, 110), so Move shifts the element by 110 map
                // units along Y.
                float dy = representativePoint.Y - elem.RepresentativePoint.Y;

                // translate element

                placeable.Move(dx, dy);
            }
            catch (Exception)
            {
            }
        }

        #endregion public override void SetValue( object component, object value)

        /// <summary>
        /// The computed value is never serialized, and CanResetValue is always false.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }




        #region private void AppendInitialTableVisibilityAttribute()

        /// <summary>
        /// Copies the existing attributes and adds an InitialTableVisibilityAttribute built with
        /// false, without removing any attribute the base class already holds.
        /// </summary>
        private void AppendInitialTableVisibilityAttribute()
        {
            var attributes = AttributeArray.ToList();
            attributes.Add(new InitialTableVisibilityAttribute(false));

            AttributeArray = attributes.ToArray();
        }

        #endregion private void AppendInitialTableVisibilityAttribute()






        #region public override TypeConverter Converter

        /// <summary>
        /// Returns the coordinate format converter created in the constructor.
        /// </summary>
        public override System.ComponentModel.TypeConverter Converter
        {
            get { return m_converter; }
        }

        #endregion public override TypeConverter Converter
    }

    /// <summary>
    /// Read-only Boolean column that reports whether the generated child for an element is
    /// selected.
    /// </summary>
    public class SelectedPropertyDescriptor : PropertyDescriptor
    {
        private GeographicLayerDataSource DataSource { get; set; }

        #region public SelectedPropertyDescriptor( GeographicLayerDataSource dataSource)

        public SelectedPropertyDescriptor(GeographicLayerDataSource dataSource)
            : base("Selected", null)
        {
            this.DataSource = dataSource;
            AppendInitialTableVisibilityAttribute();
        }

        #endregion public SelectedPropertyDescriptor( GeographicLayerDataSource dataSource)

        public override string DisplayName
        {
            get { return Resources.Selected; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(ILayerElement); }
        }



        #region public override object GetValue( object component)

        public override object GetValue(object component)
        {
            ILayerElement elem = component as ILayerElement;
            // A data source or geographic layer that is missing gives DBNull through the check
            // below.
            GeographicLayer layer = DataSource?.GeographicLayer;

            if (elem == null || layer == null)
                return DBNull.Value;

            // Looks the element up by its key in the logical layer's element collection, not by
            // reference.
            var logicalElem = layer.LogicalLayer.Elements[elem.Key];

            if (logicalElem == null)
                return DBNull.Value;

            // An element whose child has not been generated reports false. A generated child that
            // cannot be found reports DBNull.
            if (layer.IsChildGenerated(logicalElem.Key) == false)
            {
                return false;
            }

            var el = DataSource.GeographicLayer.GetChildByKey(elem.Key);
            if (el == null)
            {
                return DBNull.Value;
            }

            return el.Selected;
        }

        #endregion public override object GetValue( object component)

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get { return typeof(Boolean); }
        }

        public override void ResetValue(object component)
        {
            throw new InvalidOperationException();
        }

        #region public override void SetValue( object component, object value)

        /// <summary>
        /// The value is read-only, so any write throws.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            throw new InvalidOperationException();
        }

        #endregion public override void SetValue( object component, object value)

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }





        #region private void AppendInitialTableVisibilityAttribute()

        private void AppendInitialTableVisibilityAttribute()
        {
            var attributes = AttributeArray.ToList();
            attributes.Add(new InitialTableVisibilityAttribute(false));

            AttributeArray = attributes.ToArray();
        }

        #endregion private void AppendInitialTableVisibilityAttribute()
    }

    /// <summary>
    /// Read-only column named "Visible" whose value is the element's PartiallyVisible flag, the
    /// related property declared above.
    /// </summary>
    [RelatedProperty("PartiallyVisible")]
    public class VisiblePropertyDescriptor : PropertyDescriptor
    {
        #region public VisiblePropertyDescriptor()

        public VisiblePropertyDescriptor()
            : base("Visible", null)
        {
            AppendInitialTableVisibilityAttribute();
        }

        #endregion public VisiblePropertyDescriptor()

        public override string DisplayName
        {
            get { return Resources.Visible; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return typeof(ILayerElement); }
        }



        #region public override object GetValue( object component)

        public override object GetValue(object component)
        {
            var elem = component as ILayerElement;

            if (elem == null)
            {
                return DBNull.Value;
            }

            // Non-elements give DBNull. Every other component gives its PartiallyVisible value,
            // boxed as bool.
            return elem.PartiallyVisible;
        }

        #endregion public override object GetValue( object component)

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get { return typeof(bool); }
        }

        public override void ResetValue(object component)
        {
            throw new InvalidOperationException();
        }

        public override void SetValue(object component, object value)
        {
            throw new InvalidOperationException();
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }





        #region private void AppendInitialTableVisibilityAttribute()

        /// <summary>
        /// Keeps the base attributes and adds an InitialTableVisibilityAttribute built with false.
        /// </summary>
        private void AppendInitialTableVisibilityAttribute()
        {
            var attributes = AttributeArray.ToList();
            attributes.Add(new InitialTableVisibilityAttribute(false));

            AttributeArray = attributes.ToArray();
        }

        #endregion private void AppendInitialTableVisibilityAttribute()
    }
}
