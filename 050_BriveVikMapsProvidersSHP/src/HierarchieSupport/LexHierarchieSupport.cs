using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Interfaces;

namespace BriveVik.Maps.Providers.SHP.HierarchieSupport
{
	public class LexHierarchieSupport
	{
		/// <summary>
		/// 	Nur zum Sortier-Support. Enthält ein Element mit dem noch zu vergleichenden Restnamen.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("Key={LayerElement.Key}, RestName={RestName}")]
		class _LayerElement :
			IComparable,
			ICloneable
		{
			public ILayerElement LayerElement;
			public string RestName;

			public _LayerElement(ILayerElement layerElement, string restName)
			{
				LayerElement = layerElement;
				RestName = restName;
			}

			/// <summary>
			/// Plain string comparison of the remaining name; obj must be a _LayerElement or the
			/// cast throws.
			/// </summary>
			public int CompareTo(object obj)
			{
				var lle=(_LayerElement) obj;
				return string.CompareOrdinal(RestName, lle.RestName);
			}

		#region ICloneable Members

			public object Clone()
			{
				return new _LayerElement(LayerElement, RestName);
			}
			#endregion
		}

		/// <summary>
		///     Fügt in ein leeres <b>HierarchicalNode</b> den Inhalt für die angegebenen Anfänge ein.
		///     Im 0. Schritt sind das alle Elemente des Layers und nComparedDigit ist 0.
		/// </summary>
		/// <param name="htnParent"></param>
		/// <param name="anfänge"></param>
		/// <param name="nComparedDigit"></param>
		static void internalFill(HierarchicalNode htnParent, List<_LayerElement> anfänge, int nComparedDigit, string sPrefix)
		{
			if (anfänge.Count == 0)
				return;
			// 4. Wenn Strings gleich dann kommt genau 1 Item am Ende zum nächsten (nun einzigen) Kind.
			for (int n = anfänge.Count - 1; n >= 0; n--)
			{
				// Keys that are used up, or any key once the group is small (-1), become leaf
				// nodes. Inserting at 0 keeps their order while going backwards.
				if (anfänge[n].RestName.Length == 1 || nComparedDigit == -1)
				{
					var htn = new HierarchicalNode(anfänge[n].LayerElement.Key, anfänge[n].LayerElement.Key.ToString());
					htnParent.Childs.Insert(0, htn);
					anfänge.RemoveAt(n);
				}
			}
			if (anfänge.Count == 0)
				return;

			// 5. Alle um 1 Position abrücken.
			foreach (var lle in anfänge)
				lle.RestName=lle.RestName.Substring(1);

			// 6. Nun sortieren
			anfänge.Sort();

			// 6. Nun auf dieselben Anfänge untersuchen und anschliessend rekursiv aufrufen.
			char cPosten = '*';
			// The list is only sized as a hint; it is cleared for each group.
			var anfängeNeu = new List<_LayerElement>(anfänge.Count / 10);
			for (int n = 0; n < anfänge.Count; n++)
			{
				if (n == 0 || anfänge[n].RestName[0] != anfänge[n - 1].RestName[0])
				{
					anfängeNeu.Clear();
					cPosten = anfänge[n].RestName[0];
				}

				// Copies are needed because the recursion shortens the RestName of its own items.
				anfängeNeu.Add(anfänge[n].CloneTyped());

				if (n == anfänge.Count - 1 || anfänge[n].RestName[0] != anfänge[n + 1].RestName[0])
				{
					// Es liegt wohl ein Anfang vor. Jetzte eine TreeNode bilden und rekursiv aufrufen:
					HierarchicalNode htn = new HierarchicalNode(string.Empty, sPrefix + cPosten + "...");
					// Groups over 10 are split by the next character; smaller groups list their
					// keys directly. A "1..." node under the prefix "2" reads "21...".
					if (anfängeNeu.Count > 10)
						internalFill(htn, anfängeNeu, nComparedDigit + 1, sPrefix+cPosten);
					else
						internalFill(htn, anfängeNeu, -1, string.Empty);
					htnParent.Childs.Add(htn);
				}
			}
			return;
		}


		/// <summary>
		///     Gibt das Stammverzeichnis mit einer mit mehreren hierarchichen Stufen
		///     versehenen Baumstruktur zurück.
		/// </summary>
		public static HierarchicalNode GetRoot(ILogicalLayer logLayer)
		{
			// 0. Die Gesamtinfo ist da:
			var htn = new HierarchicalNode(null, Resources.AlleGebiete);

			if (logLayer.Elements.Count == 0)
				return htn;

			// 1. Key-Typ ermitteln und den String zur Weiterverarbeitung aufbereiten.
			Type ty = logLayer.Elements[logLayer.Elements.Count / 2].Key.GetType();
			bool isNumericType = Common.ComponentModel.LTComponentHelper.IsNumericType(ty);

			var llfsh = new List<_LayerElement>((int)logLayer.Elements.Count);
			int restLength=0;
			foreach (ILayerElement le in logLayer.Elements){
				// The leading '*' is removed by the first shift in internalFill.
				string sObjectAsString = "*" + le.Key;
				restLength=Math.Max(restLength, sObjectAsString.Length-1);
				llfsh.Add(new _LayerElement(le, sObjectAsString));
			}

			// Nun alle Schlüssel auf die gleiche maximale Länge auffüllen
			if(isNumericType){
				// Numeric keys are padded with zeros so they sort by text like numbers, e.g. 7
				// becomes "007" when the longest key has 3 digits.
				foreach(_LayerElement le in llfsh.ToArray())
					le.RestName="*"+le.LayerElement.Key.ToString().PadLeft(restLength, '0');
			}


			// 3. Und nun den Baum aufbauen
			internalFill(htn, llfsh, 0, string.Empty);
			return htn;
		}
	}
}
