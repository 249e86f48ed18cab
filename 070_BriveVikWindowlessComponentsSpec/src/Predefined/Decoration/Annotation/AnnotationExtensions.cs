/*
 * Gathers annotation strings for one paint pass in the PaintArgs state's Items dictionary under a
 * single key. AddAnnotation appends each new text with AnnotationConcatenator. It skips texts
 * whose display form already appears in what is stored. GetAnnotations hands the joined text back
 * once and removes the entry.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Annotation
{
	public static class AnnotationExtensions
	{
		private const string AnnotationItemKey = "Annotations";

		public static void AddAnnotation(this PaintArgs e, string annotationTest)
		{
			// Null, empty or whitespace-only text is ignored.
			if (string.IsNullOrWhiteSpace(annotationTest)) return;
			if (e.State.Items.ContainsKey(AnnotationItemKey) == false)
			{
				e.State.Items[AnnotationItemKey] = annotationTest;
			}
			else
			{
				string t = e.State.Items[AnnotationItemKey] as string ?? string.Empty;

				// Kopialerhinweis könnte schon enthalten sein. Beim Ersetzen von "/" durch "%2F" würde 
				// im Fall von "dl-alkis/de/" ein nicht gewünschtes zweimaliges hinzufügen des Kopierhinweises passieren.

				var tRes = AnnotationPainter.GetDisplayCopyrightText(t);
				var annotationTestRes = AnnotationPainter.GetDisplayCopyrightText(annotationTest);
				// The check is a case-insensitive substring test on the display forms, not on the
				// raw strings.
				if (tRes.IndexOf(annotationTestRes, StringComparison.OrdinalIgnoreCase) < 0)
				{
					// The raw annotationTest is appended, not its display form.
					t = string.Join(AnnotationConcatenator, t, annotationTest);
					e.State.Items[AnnotationItemKey] = t;
				}
			}
		}

		/// <summary>
		/// Returns null if nothing was added, and a second call in a row also returns null because
		/// the entry is removed.
		/// </summary>
		public static string GetAnnotations(this PaintArgs e)
		{
			if (!e.State.Items.ContainsKey(AnnotationItemKey))
				return null;

			string t = e.State.Items[AnnotationItemKey] as string;
			e.State.Items.Remove(AnnotationItemKey);
			return t;
		}

		/// <summary>
		/// The separator is a mutable static, so a change affects every later join.
		/// </summary>
		public static string AnnotationConcatenator = " | ";
	}
}
