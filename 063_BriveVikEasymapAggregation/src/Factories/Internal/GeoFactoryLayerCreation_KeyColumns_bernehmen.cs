/*
 * Handles a layer-created event by copying settings of a root geographic structure onto each newly
 * created logical layer. For every created layer it adopts the root's key column if the layer
 * offers a column of that name. It also copies the singular and plural entity names when the
 * layer's logical layer supports editable entity names. The event is marked handled after the
 * loop. When the root supports neither interface, the handler returns early and leaves the event
 * unhandled.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Linq;
using static BriveVik.WindowlessComponents.Special.Special.Factories.GeographicLayerFactory;

namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
    /// <summary>
    /// Diese Klasse übernimmt die Key-Columns des <see cref="GeographicStructure"/> auch in die <see cref="GeographicLayer"/>.
    /// </summary>
    internal class GeoFactoryLayerCreation_KeyColumnsÜbernehmen
    {
        private IGeographicStructure m_rootLayer;

        public GeoFactoryLayerCreation_KeyColumnsÜbernehmen(IGeographicStructure rootLayer)
        {
            m_rootLayer = rootLayer;
        }

        public void OnLayerCreated(Object sender, LayerCreatedEventArgs e)
        {
            var rootStructure = m_rootLayer as IHasEditableEntityNames;
            var rootKeyedStructure = m_rootLayer as IHasSelectableKeyColumn;

            if (rootStructure == null && rootKeyedStructure == null)
                return;

            foreach (var gl in e.CreatedLayers)
            {
                var currentStructure = gl.LogicalLayer as IHasEditableEntityNames;
                var currentKeyedStructure = gl.LogicalLayer as IHasSelectableKeyColumn;

                // The key column is copied only if the layer lists it. For example, a root key
                // "ID" is skipped for a layer that offers only "KEY".
                if (rootKeyedStructure != null && currentKeyedStructure != null
                    && currentKeyedStructure.AvalailableKeyColumnNames.Contains(rootKeyedStructure.KeyColumnName))
                    currentKeyedStructure.KeyColumnName = rootKeyedStructure.KeyColumnName;

                if (rootStructure != null && currentStructure != null)
                {
                    currentStructure.SetEntityName(EntityNameArgs.Singular, m_rootLayer.GetEntityName(EntityNameArgs.Singular));
                    currentStructure.SetEntityName(EntityNameArgs.Plural, m_rootLayer.GetEntityName(EntityNameArgs.Plural));
                }
            }

            e.Handled = true;
        }
    }
}
