/*
 * Caches one graphics object together with a lazily computed flag telling whether every expression
 * it depends on is a literal. Invalidate disposes the cached object when the cache owns it and
 * clears both, so the flag is computed again on the next IsConstant call.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
	#region Generic GraphicsObjectCache
	internal class GraphicsObjectCache<ObjectType>
	{
		public Func<IEnumerable<IScriptingExpression>> EnumerateUsedExpressions { get; set; }

		public bool OwnsGraphicsObject { get; set; } = true;

		#region GraphicsObject
		private bool? _isConstantPen = null;
		private ObjectType _constantPen = default(ObjectType);

		public void Invalidate()
		{
			if (OwnsGraphicsObject)
			{
				(_constantPen as IDisposable)?.Dispose();
			}

			_isConstantPen = null;
			_constantPen = default(ObjectType);
		}
		#endregion GraphicsObject

		public bool IsConstant()
		{
			if (_isConstantPen.HasValue)
				return _isConstantPen.Value;

			_isConstantPen = true;

			if (EnumerateUsedExpressions != null)
			{
				foreach (var expr in EnumerateUsedExpressions())
				{
					// Once an expression is not a literal the flag stays false, though the loop
					// still visits the rest: literal, non-literal, literal gives true, false,
					// false.
					_isConstantPen = expr.IsExpressionLiteral() ? _isConstantPen : false;
				}
			}

			return _isConstantPen.Value;
		}

		internal void StoreGraphicsObject(ObjectType p)
		{
			_constantPen = p;
		}

		internal ObjectType GetGraphicsObject()
		{
			return _constantPen;
		}
	}
	#endregion Generic GraphicsObjectCache
}
