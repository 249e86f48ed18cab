/*
 * Holds the settings from which an aggregated base-data table view is built, and carries them
 * through XML, cloning and copying into another document. The outer class keeps flags, component
 * names and nested collections: per-table column aggregation settings (SachdatenProperties),
 * computed expression columns (BerechneteSpalteColumnProperty) and records of result-column names.
 * Components are stored only by name and are resolved against an EMDocument on demand through the
 * Get/Set pairs, so the settings survive saving and reloading. When the settings are copied into
 * another document, OnMadeCopy maps the stored component names to their counterparts there and
 * drops entries that no longer resolve.
 */
using System.Collections.Generic;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Easymap.App.Factories.Kopieren;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.List;
using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;
using System.ComponentModel;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Common.Serialization;
using BriveVik.Common.Registry;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	public partial class BasisdatenViewFactoryProperties : IXmlSerializable, ICloneable, IRequestCopyNotification
	{
		/// <summary>
		/// Result-column definition for one column of a Sachdaten table; it adds nothing to its
		/// base, and AutoGenerateColumnProperties uses the (name, GroupByMode) constructor.
		/// </summary>
		public class SachdatenColumnProperty : BriveVik.Data.Common.Views.AggregateViewItem.ResultColumnDefinition
		{
			public SachdatenColumnProperty()
			{
			}

			public SachdatenColumnProperty(string baseColumnName, GroupByMode groupByMode)
				: base(baseColumnName, groupByMode)
			{
			}
		}

		/// <summary>
		/// Links one attribute table, by name, to a geographic reference, by name, and lists how
		/// each of the table's columns is aggregated.
		/// </summary>
		public class SachdatenProperties : IXmlSerializable
		{
			/// <summary>
			/// ColumnProperties exposes this list without copying, so edits made through
			/// ColumnProperties are what WriteXml writes and what ReadXml fills.
			/// </summary>
			private SerializableList<SachdatenColumnProperty> m_colProps = new SerializableList<SachdatenColumnProperty>();

			/// <summary>
			/// This is a process-wide cache of the registry setting; s_defAutogenModeValid records
			/// whether it has been loaded, so the registry is read at most once.
			/// </summary>
			private static AutoGenerateColumnPropertiesModes s_defAutogenMode;

			private static bool s_defAutogenModeValid;

			public string SachdatenTableName { get; set; }

			public string SachdatenAggKeyColumn { get; set; }

			public string SachdatenBezugName { get; set; }

			public List<SachdatenColumnProperty> ColumnProperties => m_colProps;

			public BriveVik.Common.ComponentModel.ILTComponent GetSachdatenTable(EMDocument doc)
			{
				return doc.FindNamedObject(SachdatenTableName);
			}

			/// <summary>
			/// Accepts either a component that is itself a geographic structure or a base-layer
			/// holder, whose LogicalLayer is returned; any other component, or a name that does not
			/// resolve, gives null.
			/// </summary>
			public IGeographicStructure GetSachdatenBezug(EMDocument doc)
			{
				BriveVik.Common.ComponentModel.ILTComponent lTComponent = doc.FindNamedObject(SachdatenBezugName);
				if (lTComponent is IGeographicStructure)
				{
					return (IGeographicStructure)lTComponent;
				}
				if (lTComponent is BriveVik.Easymap.Aggregation.Components.BaseLayerHolderComponent)
				{
					return ((BriveVik.Easymap.Aggregation.Components.BaseLayerHolderComponent)lTComponent).LogicalLayer;
				}
				return null;
			}

			/// <summary>
			/// Stores only the name of the component that stands for gs in doc, so
			/// GetSachdatenBezug can resolve it again; if gs has no component there, the name
			/// becomes null.
			/// </summary>
			public void SetSachdatenBezug(EMDocument doc, IGeographicStructure gs)
			{
				BriveVik.Common.ComponentModel.ILTComponent lTComponent = gs.ToLTComponent(doc);
				if (lTComponent != null)
				{
					SachdatenBezugName = lTComponent.Name;
				}
				else
				{
					SachdatenBezugName = null;
				}
			}

			/// <summary>
			/// The value is read from Settings/DefaultAutoGenerateColumnPropertiesModes, with 1
			/// passed as the fallback, which is the enum value All.
			/// </summary>
			public static AutoGenerateColumnPropertiesModes DefaultAutoGenerateColumnPropertiesModes
			{
				get
				{
					if (!s_defAutogenModeValid)
					{
						s_defAutogenMode = (AutoGenerateColumnPropertiesModes)Registry.Default.ReadValue("Settings", "DefaultAutoGenerateColumnPropertiesModes", 1);
					}
					s_defAutogenModeValid = true;
					return s_defAutogenMode;
				}
				set
				{
					// The comparison goes through the getter, which loads the cache first, so the
					// registry is written only when the value actually changes.
					if (value != DefaultAutoGenerateColumnPropertiesModes)
					{
						s_defAutogenMode = value;
						s_defAutogenModeValid = true;
						Registry.Default.WriteValue("Settings", "DefaultAutoGenerateColumnPropertiesModes", (int)value);
					}
				}
			}

			/// <summary>
			/// Returns false and leaves the list untouched when the table is not a typed list;
			/// otherwise it clears ColumnProperties and rebuilds it. Hidden, invisible and
			/// infrastructure columns are skipped, while properties that are not
			/// ColumnPropertyDescriptors are always considered. Example: a table with one column
			/// Sum can aggregate and one text column gives a single Sum entry in NumericOnly, and
			/// the Sum entry plus a Hide entry in All.
			/// </summary>
			public bool AutoGenerateColumnProperties(EMDocument doc, AutoGenerateColumnPropertiesModes mode)
			{
				BriveVik.Common.ComponentModel.ILTComponent table = GetSachdatenTable(doc);
				ITypedList typedList = ListHelper.GetTypedList(table);
				if (typedList == null)
				{
					return false;
				}
				ColumnProperties.Clear();
				// This instance is used only to test whether each property type can be summed.
				Sum agg = new Sum();
				PropertyDescriptorCollection itemProperties = typedList.GetItemProperties(null);
				foreach (PropertyDescriptor propertyDescriptor in itemProperties)
				{
					ColumnPropertyDescriptor columnPropertyDescriptor = propertyDescriptor as ColumnPropertyDescriptor;
					if (columnPropertyDescriptor == null || (!columnPropertyDescriptor.Hidden && columnPropertyDescriptor.Visible && !columnPropertyDescriptor.IsInfrastructureColumn))
					{
						if (!agg.CanUseFor(propertyDescriptor.PropertyType))
						{
							if (mode == AutoGenerateColumnPropertiesModes.All)
							{
								ColumnProperties.Add(new SachdatenColumnProperty(propertyDescriptor.Name, GroupByMode.Hide));
							}
						}
						else
						{
							ColumnProperties.Add(new SachdatenColumnProperty(propertyDescriptor.Name, GroupByMode.Sum));
						}
					}
				}
				return true;
			}

			public XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Each attribute is read with the current value as its default, so a missing attribute
			/// keeps what is already set. The ColumnProperties handler must be registered before
			/// ReadElements so that this element feeds m_colProps.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
				SachdatenTableName = lTXmlReaderHelper.GetAttribute("SachdatenTableName", SachdatenTableName);
				SachdatenAggKeyColumn = lTXmlReaderHelper.GetAttribute("SachdatenAggKeyColumn", SachdatenAggKeyColumn);
				SachdatenBezugName = lTXmlReaderHelper.GetAttribute("SachdatenBezugName", SachdatenBezugName);
				lTXmlReaderHelper.AddCustomHandler("ColumnProperties", m_colProps);
				lTXmlReaderHelper.ReadElements(null);
			}

			/// <summary>
			/// Attributes come before WriteBaseClass and the child element, because an XmlWriter
			/// accepts no attributes once element content has started.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
				lTXmlWriterHelper.WriteAttributeString("SachdatenTableName", SachdatenTableName);
				lTXmlWriterHelper.WriteAttributeString("SachdatenAggKeyColumn", SachdatenAggKeyColumn);
				lTXmlWriterHelper.WriteAttributeString("SachdatenBezugName", SachdatenBezugName);
				lTXmlWriterHelper.WriteBaseClass(null);
				lTXmlWriterHelper.Write("ColumnProperties", m_colProps, new LTXmlWriterHelper.WriteOptions
				{
					OmitTypeAttribute = true
				});
			}

			/// <summary>
			/// The implicit values 0 and 1 are the integers stored in the registry.
			/// </summary>
			public enum AutoGenerateColumnPropertiesModes
			{
				NumericOnly,
				All
			}
		}

		public partial class BerechneteSpalteColumnProperty : IXmlSerializable
		{
			/// <summary>
			/// A new computed column gets a GUID string as its name, an empty property bag and
			/// Version 2.
			/// </summary>
			public BerechneteSpalteColumnProperty()
			{
				ExtendedProperties = new PropertyBag();
				Name = Guid.NewGuid().ToString();
				Version = 2;
			}

			/// <summary>
			/// The SetExpression call below overwrites the plain Expression copy: it takes the
			/// internal form (Version 2) when the column provides one, and otherwise the external
			/// string (Version 1).
			/// </summary>
			public BerechneteSpalteColumnProperty(ColumnDefinition cd)
				: this()
			{
				Name = cd.Name;
				Caption = cd.Caption;
				Expression = cd.Expression;
				DataType = cd.DataType;
				ExtendedProperties = cd.ExtendedProperties;
				TypeConverter = cd.TypeConverter;
				TypeEditor = cd.TypeEditor;
				if (cd.Column is IExpressionColumnInternalExpression)
				{
					SetExpression((IExpressionColumnInternalExpression)cd.Column);
				}
				else
				{
					SetExpression(cd.Expression);
				}
			}

			/// <summary>
			/// The result is always marked as an expression column; Version is not carried into it.
			/// </summary>
			public ColumnDefinition ToColumnDefinition()
			{
				ColumnDefinition columnDefinition = new ColumnDefinition();
				columnDefinition.Name = Name;
				columnDefinition.Caption = Caption;
				columnDefinition.Expression = Expression;
				columnDefinition.IsExpressionColumn = true;
				columnDefinition.DataType = DataType;
				columnDefinition.TypeConverter = TypeConverter;
				columnDefinition.TypeEditor = TypeEditor;
				columnDefinition.ExtendedProperties = ExtendedProperties;
				return columnDefinition;
			}

			/// <summary>
			/// Version records which form Expression holds: 2 for the internal form taken from an
			/// expression column, 1 for an external expression string.
			/// </summary>
			public void SetExpression(IExpressionColumnInternalExpression col)
			{
				Expression = col.InternalExpression;
				Version = 2;
			}

			public void SetExpression(string externalExpression)
			{
				Expression = externalExpression;
				Version = 1;
			}

			public string Name { get; set; }

			public string Caption { get; set; }

			public string Expression { get; private set; }

			public int Version { get; private set; }

			public Type DataType { get; set; }

			public TypeConverter TypeConverter { get; set; }

			public Type TypeEditor { get; set; }

			public PropertyBag ExtendedProperties { get; set; }

			public XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// A TypeConverter that can serialize itself is written as a child element. Any other
			/// non-null converter is stored only by its type name, which ReadTypeConverter turns
			/// back into an instance.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
				lTXmlWriterHelper.WriteAttributeString("Name", Name);
				lTXmlWriterHelper.WriteAttributeString("Caption", Caption);
				lTXmlWriterHelper.WriteAttributeString("Expression", Expression);
				lTXmlWriterHelper.WriteAttributeString("DataType", DataType);
				lTXmlWriterHelper.WriteAttributeString("Version", Version);
				WriteTypeConverter(lTXmlWriterHelper);
				WriteTypeEditor(lTXmlWriterHelper);
				lTXmlWriterHelper.WriteBaseClass(null);
				lTXmlWriterHelper.Write("ExtendedProperties", ExtendedProperties, new LTXmlWriterHelper.WriteOptions
				{
					OmitTypeAttribute = true
				});
				if (TypeConverter is IXmlSerializable)
				{
					lTXmlWriterHelper.Write("TypeConverter", (IXmlSerializable)TypeConverter, null);
				}
			}

			private void WriteTypeConverter(LTXmlWriterHelper LTWriter)
			{
				if (TypeConverter != null && !(TypeConverter is IXmlSerializable))
				{
					LTWriter.WriteAttributeString("TypeConverterName", TypeConverter.GetType());
				}
			}

			private void WriteTypeEditor(LTXmlWriterHelper LTWriter)
			{
				if (!(TypeEditor == null))
				{
					LTWriter.WriteAttributeString("EditorTypeName", TypeEditor);
				}
			}

			private void ReadTypeEditor(LTXmlReaderHelper LTReader)
			{
				TypeEditor = LTReader.GetAttribute("EditorTypeName", TypeEditor);
			}

			/// <summary>
			/// A converter is created only if the name resolves to a non-abstract TypeConverter
			/// subtype; otherwise the current converter stays. Activator.CreateInstance throws if
			/// the type has no public parameterless constructor.
			/// </summary>
			private void ReadTypeConverter(LTXmlReaderHelper LTReader)
			{
				string converterTypeName = LTReader.GetAttribute<string>("TypeConverterName", null);
				if (!string.IsNullOrEmpty(converterTypeName))
				{
					Type type = Type.GetType(converterTypeName, throwOnError: false);
					if (!(type == null) && typeof(TypeConverter).IsAssignableFrom(type) && !type.IsAbstract)
					{
						TypeConverter = (TypeConverter)Activator.CreateInstance(type);
					}
				}
			}
		}

		public string CreatedForStructureName { get; set; }

		public bool CreateGridView { get; set; }

		public bool InsertZuordnungen { get; set; }

		public bool InsertZuordnungenRecursive { get; set; }

		public bool DoFilterInsertZuordnungenZuNames { get; set; }

		/// <summary>
		/// OnMadeCopy remaps these component names, and WriteXml stores them under the element name
		/// DataSourceInformation.
		/// </summary>
		public NotifyingStringCollection InsertZuordnungenZuNames { get; internal set; }

		public bool InsertUntereZuordnungen { get; set; }

		public bool InsertDistriktZusatzdaten { get; set; }

		public bool InsertNameFarbe { get; set; }

		public bool GetReferenceOnly { get; set; }

		public string TableCaption { get; set; }

		public bool InsertLoeschweitergabe { get; set; }

		public NotifyingCollection<SachdatenProperties> Sachdaten { get; internal set; }

		public string KoppelnMitName { get; set; }

		public OuterColumnNamesCollection Ergebnisspalten { get; internal set; }

		/// <summary>
		/// The constructor does not create this and WriteXml does not write it, so it may be null,
		/// and Clone copies it separately.
		/// </summary>
		public ColumnCaptionRenamings Umbenennungen { get; internal set; }

		public NotifyingCollection<BerechneteSpalteColumnProperty> BerechneteSpalten { get; internal set; }

		public BasisdatenViewFactoryProperties()
		{
			InsertZuordnungenZuNames = new NotifyingStringCollection();
			Sachdaten = new NotifyingCollection<SachdatenProperties>();
			Ergebnisspalten = new OuterColumnNamesCollection();
			BerechneteSpalten = new NotifyingCollection<BerechneteSpalteColumnProperty>();
		}

		public BriveVik.Common.ComponentModel.ILTComponent GetCreatedForStructure(EMDocument doc)
		{
			return doc.FindNamedObject(CreatedForStructureName);
		}

		public void SetCreatedForStructure(EMDocument doc, IGeographicStructure st)
		{
			BriveVik.Common.ComponentModel.ILTComponent lTComponent = st.ToLTComponent(doc);
			if (lTComponent != null)
			{
				CreatedForStructureName = lTComponent.Name;
			}
			else
			{
				CreatedForStructureName = null;
			}
		}

		public BriveVik.Common.ComponentModel.ILTComponent GetKoppelnMit(EMDocument doc)
		{
			return doc.FindNamedObject(KoppelnMitName);
		}

		public void SetKoppelnMit(EMDocument doc, BriveVik.Common.ComponentModel.ILTComponent cmp)
		{
			KoppelnMitName = ((cmp == null) ? null : cmp.Name);
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Attributes are written first, then the child elements; BerechneteSpalten is written only
		/// when it has entries.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
			lTXmlWriterHelper.WriteAttributeString("CreatedForStructureName", CreatedForStructureName);
			lTXmlWriterHelper.WriteAttributeString("CreateGridView", CreateGridView);
			lTXmlWriterHelper.WriteAttributeString("InsertZuordnungen", InsertZuordnungen);
			lTXmlWriterHelper.WriteAttributeString("InsertZuordnungenRecursive", InsertZuordnungenRecursive);
			lTXmlWriterHelper.WriteAttributeString("InsertUntereZuordnungen", InsertUntereZuordnungen);
			lTXmlWriterHelper.WriteAttributeString("InsertDistriktZusatzdaten", InsertDistriktZusatzdaten);
			lTXmlWriterHelper.WriteAttributeString("InsertNameFarbe", InsertNameFarbe);
			lTXmlWriterHelper.WriteAttributeString("GetReferenceOnly", GetReferenceOnly);
			lTXmlWriterHelper.WriteAttributeString("TableCaption", TableCaption);
			lTXmlWriterHelper.WriteAttributeString("KoppelnMitName", KoppelnMitName);
			lTXmlWriterHelper.WriteAttributeString("InsertLoeschweitergabe", InsertLoeschweitergabe);
			lTXmlWriterHelper.WriteBaseClass(null);
			LTXmlWriterHelper.WriteOptions options = new LTXmlWriterHelper.WriteOptions
			{
				OmitTypeAttribute = true
			};
			lTXmlWriterHelper.Write("DataSourceInformation", InsertZuordnungenZuNames, null);
			lTXmlWriterHelper.Write("SachdatenProperties", Sachdaten, options);
			lTXmlWriterHelper.Write("Ergebnisspalten", Ergebnisspalten, options);
			if (BerechneteSpalten.Count > 0)
			{
				lTXmlWriterHelper.Write("BerechneteSpalten", BerechneteSpalten, options);
			}
		}

		/// <summary>
		/// Copies by serializing; Umbenennungen is not part of the XML form, so its own Clone
		/// supplies an independent copy.
		/// </summary>
		public object Clone()
		{
			BasisdatenViewFactoryProperties basisdatenViewFactoryProperties = SerializationBasedClone.CloneBySerialization(this);
			if (Umbenennungen != null)
			{
				basisdatenViewFactoryProperties.Umbenennungen = (ColumnCaptionRenamings)Umbenennungen.Clone();
			}
			return basisdatenViewFactoryProperties;
		}

		/// <summary>
		/// Within the same document nothing changes, because the names still refer to the same
		/// components. Across documents each name is mapped through GetNewComponentName.
		/// </summary>
		void IRequestCopyNotification.OnMadeCopy(RequestCopyNotificationArgs a)
		{
			if (a.SourceDocument == a.DestinationDocument)
			{
				return;
			}
			CreatedForStructureName = a.GetNewComponentName(CreatedForStructureName);
			KoppelnMitName = a.GetNewComponentName(KoppelnMitName);
			// The loop walks backwards so RemoveAt does not shift entries that have not been
			// visited yet. For example, with three entries, removing index 1 still leaves index 0
			// to visit next.
			for (int sachdatenIndex = Sachdaten.Count - 1; sachdatenIndex >= 0; sachdatenIndex--)
			{
				SachdatenProperties sachdatenProperties = Sachdaten[sachdatenIndex];
				sachdatenProperties.SachdatenTableName = a.GetNewComponentName(sachdatenProperties.SachdatenTableName);
				sachdatenProperties.SachdatenBezugName = a.GetNewComponentName(sachdatenProperties.SachdatenBezugName);
				// A Sachdaten entry is kept only if both its table and its reference exist in the
				// destination document.
				if (sachdatenProperties.SachdatenTableName == null || sachdatenProperties.SachdatenBezugName == null)
				{
					Sachdaten.RemoveAt(sachdatenIndex);
				}
			}
			if (InsertZuordnungenZuNames != null)
			{
				// The names are copied to an array before clearing, because the loop refills the
				// same collection; names that map to null are left out.
				string[] namesBeforeCopy = InsertZuordnungenZuNames.ToArray();
				InsertZuordnungenZuNames.Clear();
				foreach (string name in namesBeforeCopy)
				{
					string newComponentName = a.GetNewComponentName(name);
					if (newComponentName != null)
					{
						InsertZuordnungenZuNames.Add(newComponentName);
					}
				}
			}
		}
	}
}
