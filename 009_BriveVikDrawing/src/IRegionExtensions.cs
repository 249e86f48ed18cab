using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
	/// <summary>
	/// Enthält Erweiterungsmethoden für die Klasse IRegion.
	/// </summary>
	/// <remarks>
	/// Die Klasse bietet Erweiterungsmethoden für Typen, die sich darin unterscheiden, 
	/// ob Gleitkommazahlen oder ganze Zahlen verwendet werden.
	/// </remarks>
	public static class IRegionExtensions
	{
		#region Combine-Methode
		#region Complement-Methode
		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung ihrer eigenen Geometrie mit dem spezifizierten Graphics-Pfad,
		/// nachdem die Überdeckung von Bereichen aufgehoben wurde, die vom spezifizierten Pfad bedeckt sind.
		/// </summary>
		/// <param name="region">Region in die die andere Region komplementiert werden soll.</param>
		/// <param name="otherRegion">Andere Region mit der die Region komplementiert werden soll.</param>
		public static void Complement(this IRegion region, IRegion otherRegion)
		{
			// Each overload below passes straight to IRegion.Combine with a fixed CombineMode. The
			// region is changed in place and nothing is returned.
			region.Combine(otherRegion, CombineMode.Complement);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung ihrer eigenen Geometrie mit dem spezifizierten Graphics-Pfad,
		/// nachdem die Überdeckung von Bereichen aufgehoben wurde, die vom spezifizierten Pfad bedeckt sind.
		/// </summary>
		/// <param name="region">Region in den der Pfad komplementiert werden soll.</param>
		/// <param name="path">Pfad mit dem die Region komplementiert werden soll.</param>
		public static void Complement(this IRegion region, Drawing2D.IGraphicsPath path)
		{
			region.Combine(path, CombineMode.Complement);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung ihrer eigenen Geometrie mit der spezifizierten Rectangle-Struktur,
		/// nachdem die Überdeckung von Bereichen aufgehoben wurde, die von der spezifizierten Rectangle-Struktur bedeckt sind.
		/// </summary>
		/// <param name="region">Region in die ein Rechteck komplementiert werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region komplementiert werden soll.</param>
		public static void Complement(this IRegion region, Rectangle rect)
		{
			// Integer rectangles go through CombineInt so that regions supporting integer
			// coordinates keep them without a float conversion.
			region.CombineInt(rect, CombineMode.Complement);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung ihrer eigenen Geometrie mit der spezifizierten Rectangle-Struktur,
		/// nachdem die Überdeckung von Bereichen aufgehoben wurde, die von der spezifizierten Rectangle-Struktur bedeckt sind.
		/// </summary>
		/// <param name="region">Region in die ein Rechteck komplementiert werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region komplementiert werden soll.</param>
		public static void Complement(this IRegion region, RectangleF rect)
		{
			region.Combine(rect, CombineMode.Complement);
		}
		#endregion

		#region Exclude-Methoden
		/// <summary>
		/// Aktualisiert diese Region durch Ausschluss des spezifizierten Graphics-Pfads.
		/// </summary>
		/// <param name="region">Region der andere Region ausgeschlossen werden soll.</param>
		/// <param name="otherRegion">Andere Region die ausgeschlossen werden soll.</param>
		public static void Exclude(this IRegion region, IRegion otherRegion)
		{
			region.Combine(otherRegion, CombineMode.Exclude);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Ausschluss des spezifizierten Graphics-Pfads.
		/// </summary>
		/// <param name="region">Region der ein Pfad ausgeschlossen werden soll.</param>
		/// <param name="path">Pfad der ausgeschlossen werden soll.</param>
		public static void Exclude(this IRegion region, Drawing2D.IGraphicsPath path)
		{
			region.Combine(path, CombineMode.Exclude);
		}

		/// <summary>
		/// Aktualisiert diese Region, indem die spezifizierte Rectangle-Struktur ausgeschlossen wird.
		/// </summary>
		/// <param name="region">Region der ein Rechteck ausgeschlossen werden soll.</param>
		/// <param name="rect">Rechteck das ausgeschlossen werden soll.</param>
		public static void Exclude(this IRegion region, Rectangle rect)
		{
			region.CombineInt(rect, CombineMode.Exclude);
		}

		/// <summary>
		/// Aktualisiert diese Region, indem die spezifizierte Rectangle-Struktur ausgeschlossen wird.
		/// </summary>
		/// <param name="region">Region der ein Rechteck ausgeschlossen werden soll.</param>
		/// <param name="rect">Rechteck das ausgeschlossen werden soll.</param>
		public static void Exclude(this IRegion region, RectangleF rect)
		{
			region.Combine(rect, CombineMode.Exclude);
		}
		#endregion

		#region Intersect-Methoden
		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung mit der spezifizierten Rectangle-Struktur.
		/// </summary>
		/// <param name="region">Region mit der ein Rechteck geschnitten werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region geschnitten werden soll.</param>
		public static void Intersect(this IRegion region, RectangleF rect)
		{
			region.Combine(rect, CombineMode.Intersect);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung mit der spezifizierten Rectangle-Struktur.
		/// </summary>
		/// <param name="region">Region mit der ein Rechteck geschnitten werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region geschnitten werden soll.</param>
		public static void Intersect(this IRegion region, Rectangle rect)
		{
			region.CombineInt(rect, CombineMode.Intersect);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Schnittbildung mit der aktuellen Region des spezifizierten Graphics-Pfads.
		/// </summary>
		/// <param name="region">Region mit der der Pfad geschnitten werden soll.</param>
		/// <param name="path">Pfad der geschnitten werden soll.</param>
		public static void Intersect(this IRegion region, Drawing2D.IGraphicsPath path)
		{
			region.Combine(path, CombineMode.Intersect);
		}

		/// <summary>
		/// Aktualisiert diese region durch Bildung des Schnittpunkts der eigenen Geometrie 
		/// mit der aktuellen Geometrie der spezifizierten Region.
		/// </summary>
		/// <param name="region">Region mit der die andere Region geschnitten werden soll.</param>
		/// <param name="otherRegion">Andere Region mit der die Region geschnitten werden soll.</param>
		public static void Intersect(this IRegion region, IRegion otherRegion)
		{
			region.Combine(otherRegion, CombineMode.Intersect);
		}
		#endregion

		#region Union-Methoden
		/// <summary>
		/// Aktualisiert diese Region durch Bildung der Vereinigungsmenge ihrer eigenen Geometrie mit der spezifizierten Rectangle-Struktur.
		/// </summary>
		/// <param name="region">Region mit der ein Rechteck verbunden werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region verbunden werden soll.</param>
		public static void Union(this IRegion region, RectangleF rect)
		{
			region.Combine(rect, CombineMode.Union);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Bildung der Vereinigungsmenge ihrer eigenen Geometrie mit der spezifizierten Rectangle-Struktur.
		/// </summary>
		/// <param name="region">Region mit der ein Rechteck verbunden werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region verbunden werden soll.</param>
		public static void Union(this IRegion region, Rectangle rect)
		{
			region.CombineInt(rect, CombineMode.Union);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Bildung der Vereinigungsmenge ihrer aktuellen Geometrie mit dem Graphics-Pfad.
		/// </summary>
		/// <param name="region">Region mit der der Pfad verbunden werden soll.</param>
		/// <param name="path">Pfad der verbunden werden soll.</param>
		public static void Union(this IRegion region, Drawing2D.IGraphicsPath path)
		{
			region.Combine(path, CombineMode.Union);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Bildung der Vereinigungsmenge ihrer eigenen Geometrie mit der aktuellen Geometrie der spezifizierten Region.
		/// </summary>
		/// <param name="region">Region mit der eine andere Region verbunden werden soll.</param>
		/// <param name="otherRegion">Andere Region, die mit der Region verbunden werden soll.</param>
		public static void Union(this IRegion region, IRegion otherRegion)
		{
			region.Combine(otherRegion, CombineMode.Union);
		}
		#endregion

		#region Xor-Methoden
		/// <summary>
		/// Aktualisiert diese Region durch Bildung der geometrischen Vereinigungsmenge ihrer eigenen Geometrie mit der spezifizierten Rechteck-Struktur, jedoch ohne den Schnitt zu nehmen.
		/// </summary>
		/// <param name="region">Region auf die ein XOR-Operator mit einem Rechteck durchgeführt werden soll.</param>
		/// <param name="rect">Rechteck das als XOR-Operator verwendet werden soll.</param>
		public static void Xor(this IRegion region, RectangleF rect)
		{
			region.Combine(rect, CombineMode.Xor);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Bildung der geometrischen Vereinigungsmenge ihrer eigenen Geometrie mit der spezifizierten Rechteck-Struktur, jedoch ohne den Schnitt zu nehmen.
		/// </summary>
		/// <param name="region">Region auf die ein XOR-Operator mit einem Rechteck durchgeführt werden soll.</param>
		/// <param name="rect">Rechteck das als XOR-Operator verwendet werden soll.</param>
		public static void Xor(this IRegion region, Rectangle rect)
		{
			region.CombineInt(rect, CombineMode.Xor);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Bildung der geometrischen Vereinigungsmenge ihrer eigenen Geometrie mit der spezifizierten Region, jedoch ohne den Schnitt zu nehmen.
		/// </summary>
		/// <param name="region">Region auf die ein XOR-Operator mit einer anderen Region durchgeführt werden soll.</param>
		/// <param name="otherRegion">Zweite Region die als XOR-Operator verwendet werden soll.</param>
		public static void Xor(this IRegion region, IRegion otherRegion)
		{
			region.Combine(otherRegion, CombineMode.Xor);
		}

		/// <summary>
		/// Aktualisiert diese Region durch Bildung der geometrischen Vereinigungsmenge ihrer eigenen Geometrie mit dem spezifizierten Graphics-Pfad, jedoch ohne den Schnitt zu nehmen.
		/// </summary>
		/// <param name="region">Region auf die ein XOR-Operator mit einem Pfad durchgeführt werden soll.</param>
		/// <param name="path">Pfad der als XOR-Operator verwendet werden soll.</param>
		public static void Xor(this IRegion region, Drawing2D.IGraphicsPath path)
		{
			region.Combine(path, CombineMode.Xor);
		}
		#endregion
		#endregion

		#region IsVisible-Methoden
		/// <summary>
		/// Gibt an, ob der spezifizierte Punkt in dieser Region enthalten ist.
		/// </summary>
		/// <param name="region">Region in der der Punkt liegen kann.</param>
		/// <param name="point">Point-Struktur, die auf Enthaltensein getestet werden soll.</param>
		/// <returns>true, wenn der Punkt im RegionenInnern enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, PointF point)
		{
			// A null graphics means the test runs against the region's own coordinates, with no
			// graphics transformation applied.
			return region.IsVisible(point, null);
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist.
		/// </summary>
		/// <param name="region">Region in der das Rechteck liegen kann.</param>
		/// <param name="rect">Rectangle-Struktur, die auf Enthaltensein getestet werden soll.</param>
		/// <returns>true wenn irgendein Teil des angegebenen Rechtecks von diesem Inneren der Region enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, Rectangle rect)
		{
			return region.IsVisibleInt(rect, null);
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist.
		/// </summary>
		/// <param name="region">Region in der das Rechteck liegen kann.</param>
		/// <param name="rect">Rectangle-Struktur, die auf Enthaltensein getestet werden soll.</param>
		/// <returns>true wenn irgendein Teil des angegebenen Rechtecks von diesem Inneren der Region enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, RectangleF rect)
		{
			return region.IsVisible(rect, null);
		}

		/// <summary>
		/// Gibt an, ob der spezifizierte Punkt im Innern dieser Region enthalten ist.
		/// </summary>
		/// <param name="region">Region in der der Punkt liegen kann.</param>
		/// <param name="point">Punkt, der geprüft werden soll.</param>
		/// <returns>true wenn der Punkt im Innern der Region enthalten ist, andernfalls False.</returns>
		public static bool IsVisible(this IRegion region, Point point)
		{
			return region.IsVisibleInt(point, null);
		}

		/// <summary>
		/// Gibt an, ob der spezifizierte Punkt im Innern dieser Region enthalten ist.
		/// </summary>
		/// <param name="region">Region in der der Punkt liegen kann.</param>
		/// <param name="x">Der x-Koordinate der zu Prüfenden Koordinate point.</param>
		/// <param name="y">Der y-Koordinate der zu Prüfenden Koordinate point.</param>
		public static bool IsVisible(this IRegion region, float x, float y)
		{
			return region.IsVisible(new PointF(x, y));
		}

		/// <summary>
		/// Gibt an, ob der spezifizierte Punkt im Innern dieser Region enthalten ist, wenn es mit dem von g angegebenen Graphics-Objekt gezeichnet wird.
		/// </summary>
		/// <param name="region">Region in der der Punkt liegen kann.</param>
		/// <param name="x">x-Koordinate des zu prüfenden Punkts.</param>
		/// <param name="y">y-Koordinate des zu prüfenden Punkts.</param>
		/// <param name="g">Graphics-Objekt das die Region enthält.</param>
		/// <returns>true, wenn der spezifzierte Punkt im Innern der Region, nach Transformation um das von g angegebenen Graphics-Objekt liegt, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, float x, float y, IGraphics g)
		{
			return region.IsVisible(new PointF(x, y), g);
		}

		/// <summary>
		/// Gibt an, ob der spezifizierte Punkt im Innern dieser Region enthalten ist, wenn es mit dem von g angegebenen Graphics-Objekt gezeichnet wird.
		/// </summary>
		/// <param name="region">Region in der der Punkt liegen kann.</param>
		/// <param name="x">x-Koordinate des zu prüfenden Punkts.</param>
		/// <param name="y">y-Koordinate des zu prüfenden Punkts.</param>
		/// <param name="g">Graphics-Objekt das die Region enthält.</param>
		/// <returns>true, wenn der spezifzierte Punkt im Innern der Region, nach Transformation um das von g angegebenen Graphics-Objekt liegt, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, int x, int y, IGraphics g)
		{
			// The integer point is converted to PointF here rather than routed through
			// IsVisibleInt, so the float overload of the region is always used.
			return region.IsVisible((PointF)new Point(x, y), g);
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist.
		/// </summary>
		/// <param name="region">Region in der das Rechteck liegen kann.</param>
		/// <param name="x">x-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="y">y-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="width">Breite des Rechtecks.</param>
		/// <param name="height">Höhe des Rechtecks.</param>
		/// <returns>true wenn irgendein Teil des angegebenen Rechtecks von diesem Inneren der Region enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, int x, int y, int width, int height)
		{
			// This overload passes no graphics, so the test uses the region's own coordinates.
			return region.IsVisible(new Rectangle(x, y, width, height));
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist.
		/// </summary>
		/// <param name="region">Region in der das Rechteck liegen kann.</param>
		/// <param name="x">x-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="y">y-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="width">Breite des Rechtecks.</param>
		/// <param name="height">Höhe des Rechtecks.</param>
		/// <returns>true wenn irgendein Teil des angegebenen Rechtecks von diesem Inneren der Region enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, float x, float y, float width, float height)
		{
			return region.IsVisible(new RectangleF(x, y, width, height));
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist.
		/// </summary>
		/// <param name="region">Region in der das Rechteck liegen kann.</param>
		/// <param name="x">x-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="y">y-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="width">Breite des Rechtecks.</param>
		/// <param name="height">Höhe des Rechtecks.</param>
		/// <param name="g">Graphics-Objekt das die Region enthält.</param>
		/// <returns>true wenn irgendein Teil des angegebenen Rechtecks von diesem Inneren der Region enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, float x, float y, float width, float height, IGraphics g)
		{
			return region.IsVisible(new RectangleF(x, y, width, height), g);
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist, wenn das Rechteck mit dem angegebenen Graphics-Objekt g gezeichnet wird.
		/// </summary>
		/// <param name="region">Region in der das Rechteck liegen kann.</param>
		/// <param name="x">x-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="y">y-Koordinate des Startpunkts des Rechtecks.</param>
		/// <param name="width">Breite des Rechtecks.</param>
		/// <param name="height">Höhe des Rechtecks.</param>
		/// <param name="g">Graphics-Objekt das die Region enthält.</param>
		/// <returns>true wenn irgendein Teil des angegebenen Rechtecks, wenn es mit dem spezifizierten Graphics-Objekt gezeichnet wird, von diesem Inneren der Region enthalten ist, andernfalls false.</returns>
		public static bool IsVisible(this IRegion region, int x, int y, int width, int height, IGraphics g)
		{
			// Only the integer overloads that take a rectangle or a Point route through
			// IsVisibleInt. The x/y overload above does not.
			return region.IsVisibleInt(new Rectangle(x, y, width, height), g);
		}
		#endregion

		#region Helper-Methoden
		/// <summary>
		/// Aktualisiert diese Region durch Kombination ihrer eigenen Geometrie mit der spezifizierten Rectangle-Struktur.
		/// </summary>
		/// <param name="region">Region mit der ein Rechteck kombiniert werden soll.</param>
		/// <param name="rect">Rechteck mit dem die Region kombiniert werden soll.</param>
		/// <param name="combineMode">Ein Wert der den Typ der Kombination aussucht die ausgeführt werden soll.</param>
		public static void CombineInt(this IRegion region, Rectangle rect, Drawing2D.CombineMode combineMode)
		{
			// Regions that also implement IIntegerRegion take the Rectangle unchanged. All others
			// receive an equivalent RectangleF with the same coordinates.
			if (region is IIntegerRegion integerCompatible)
			{
				integerCompatible.Combine(rect, combineMode);
			}
			else
			{
				region.Combine(new RectangleF(rect), combineMode);
			}
		}

		/// <summary>
		/// Gibt an, ob der spezifizierte Punkt im Innern dieser Region enthalten ist, wenn es mit dem von g angegebenen Graphics-Objekt gezeichnet wird.
		/// </summary>
		/// <param name="region">Region in der der Punkt liegen kann.</param>
		/// <param name="point">Punkt der geprüft werden soll.</param>
		/// <param name="g">Graphics-Objekt das die Region enthält, oder null wenn die aktuelle Transformation der Region im visuellen einheitenmaßstab verwendet werden soll.</param>
		public static bool IsVisibleInt(this IRegion region, Point point, IGraphics g)
		{
			// Same dispatch as CombineInt: the integer path is used when available, otherwise the
			// point is widened to PointF.
			if (region is IIntegerRegion integerCompatible)
			{
				return integerCompatible.IsVisible(point, g);
			}
			else
			{
				return region.IsVisible(new PointF(point), g);
			}
		}

		/// <summary>
		/// Gibt an, ob ein Teil des spezifizierten Rechtecks vom Innern dieser Region bedeckt ist, wenn das Rechteck mit dem angegebenen Graphics-Objekt g gezeichnet wird.
		/// </summary>
		/// <param name="region">region in der das Rechteck liegen kann.</param>
		/// <param name="rect">Rechteck das geprüft weden soll.</param>
		/// <param name="g">Graphics-Objekt das die Region enthält, oder null wenn die aktuelle Transformation der Region im visuellen Einheitenmaßstab verwendet werden soll.</param>
		public static bool IsVisibleInt(this IRegion region, Rectangle rect, IGraphics g)
		{
			// Same dispatch for rectangles. A rectangle (1, 2, 3, 4) becomes RectangleF (1f, 2f,
			// 3f, 4f) on the float path.
			if (region is IIntegerRegion integerCompatible)
			{
				return integerCompatible.IsVisible(rect, g);
			}
			else
			{
				return region.IsVisible(new RectangleF(rect), g);
			}
		}

		/// <summary>
		/// Versetzt diese Region um die spezifizierten Beträge in der horizontalen und vertikalen Richtung.
		/// </summary>
		/// <param name="region">Region die versetzt werden soll.</param>
		/// <param name="dx">Betrag des Versatzes in horizontaler Richtung.</param>
		/// <param name="dy">Betrag des Versatzes in vertikaler Richtung.</param>
		public static void TranslateInt(this IRegion region, int dx, int dy)
		{
			// Both branches receive the same int offsets. Only the overload chosen differs,
			// depending on whether the region implements IIntegerRegion.
			if (region is IIntegerRegion integerCompatible)
			{
				integerCompatible.Translate(dx, dy);
			}
			else
			{
				region.Translate(dx, dy);
			}
		}
		#endregion

		/// <summary>
		/// Prüft ob die angegebene IRegion vollständig innerhalb der als der Methode übergebenen IRegion liegt.
		/// </summary>
		public static bool Contains(this IRegion container, IRegion contained)
		{
			// Tests containment by intersecting a copy of contained with container. If nothing is
			// cut away, contained lies fully inside. For example, a 10x10 square at the origin
			// inside a 100x100 region stays equal to itself after the intersection. A square
			// reaching past the edge shrinks and is no longer equal.
			bool isContained = false;

			// The intersection works on a clone so the caller's region is never modified. The
			// using block disposes the clone afterwards.
			using (IRegion containedClone = (IRegion)contained.Clone())
			{
				containedClone.Intersect(container);
				// The result depends on the region's Equals comparing geometry. Reference equality
				// would never match the clone.
				isContained = containedClone.Equals(contained);
			}

			return isContained;
		}
	}
}
