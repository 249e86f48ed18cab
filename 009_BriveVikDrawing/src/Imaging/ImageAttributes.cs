/*
 * Stores colour adjustments for drawing images: an optional colour matrix with its flag and adjust
 * type, an optional remap table with its adjust type, and a wrap mode with a colour and a clamp
 * flag. Every setter and clear method calls Changed, inherited from CachedObject, only after its
 * fields are updated, so anything Changed sets off sees the new values. Clone copies all of these
 * values into a fresh instance.
 */
using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// Colour adjustments for drawing images; mirrors the parts of
    /// System.Drawing.Imaging.ImageAttributes the program uses (colour matrix, remap table, wrap
    /// mode). The back ends cache their native object on it (CachedObject).
    /// </summary>
    public sealed class ImageAttributes : CachedObject, ICloneable
    {
        private ColorMatrix colorMatrix;
        /// <summary>
        /// Defaults of an untouched instance: matrix flag and both adjust types Default, wrap mode
        /// Clamp, wrap colour default(Color) and clamp false.
        /// </summary>
        private ColorMatrixFlag colorMatrixFlag = ColorMatrixFlag.Default;
        private ColorAdjustType colorAdjustType = ColorAdjustType.Default;
        private ColorMap[] remapTable;
        private ColorAdjustType remapAdjustType = ColorAdjustType.Default;
        private WrapMode wrapMode = WrapMode.Clamp;
        private Color wrapColor;
        private bool wrapClamp;

        public ImageAttributes()
        {
        }

        public void SetColorMatrix(ColorMatrix newColorMatrix)
        {
            SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Default);
        }

        public void SetColorMatrix(ColorMatrix newColorMatrix, ColorMatrixFlag flags)
        {
            SetColorMatrix(newColorMatrix, flags, ColorAdjustType.Default);
        }

        public void SetColorMatrix(ColorMatrix newColorMatrix, ColorMatrixFlag mode, ColorAdjustType type)
        {
            // Keeps the given matrix object itself, not a copy; null is accepted and reads back as
            // null from GetColorMatrix.
            colorMatrix = newColorMatrix;
            colorMatrixFlag = mode;
            colorAdjustType = type;
            Changed();
        }

        /// <summary>
        /// Clears only the matrix; its flag and adjust type keep their last values.
        /// </summary>
        public void ClearColorMatrix()
        {
            colorMatrix = null;
            Changed();
        }

        /// <summary>
        /// Null while no matrix was set.
        /// </summary>
        public ColorMatrix GetColorMatrix()
        {
            return colorMatrix;
        }

        public ColorMatrixFlag GetColorMatrixFlag()
        {
            return colorMatrixFlag;
        }

        public ColorAdjustType GetColorAdjustType()
        {
            return colorAdjustType;
        }

        public void SetRemapTable(ColorMap[] map)
        {
            SetRemapTable(map, ColorAdjustType.Default);
        }

        public void SetRemapTable(ColorMap[] map, ColorAdjustType type)
        {
            remapTable = map;
            remapAdjustType = type;
            Changed();
        }

        /// <summary>
        /// Clears only the table; the remap adjust type keeps its last value.
        /// </summary>
        public void ClearRemapTable()
        {
            remapTable = null;
            Changed();
        }

        /// <summary>
        /// Null while no table was set.
        /// </summary>
        public ColorMap[] GetRemapTable()
        {
            return remapTable;
        }

        public ColorAdjustType GetRemapAdjustType()
        {
            return remapAdjustType;
        }

        public void SetWrapMode(WrapMode mode)
        {
            // The shorter overloads pass Color.Empty where no colour is given, and false for
            // clamp.
            SetWrapMode(mode, Color.Empty, false);
        }

        public void SetWrapMode(WrapMode mode, Color color)
        {
            SetWrapMode(mode, color, false);
        }

        public void SetWrapMode(WrapMode mode, Color color, bool clamp)
        {
            wrapMode = mode;
            wrapColor = color;
            wrapClamp = clamp;
            Changed();
        }

        public WrapMode GetWrapMode()
        {
            return wrapMode;
        }

        public object Clone()
        {
            // The clone starts from its own constructor, so any CachedObject state is fresh and
            // only the fields below carry over.
            var ia = new ImageAttributes();
            // The matrix goes through GetMatrix and the remap array through Array.Clone, so
            // replacing entries in the clone's arrays leaves the original alone; the remap array
            // is copied only one level deep.
            ia.colorMatrix = colorMatrix == null ? null : new ColorMatrix(colorMatrix.GetMatrix());
            ia.colorMatrixFlag = colorMatrixFlag;
            ia.colorAdjustType = colorAdjustType;
            ia.remapTable = remapTable == null ? null : (ColorMap[])remapTable.Clone();
            ia.remapAdjustType = remapAdjustType;
            ia.wrapMode = wrapMode;
            ia.wrapColor = wrapColor;
            ia.wrapClamp = wrapClamp;
            return ia;
        }
    }
}
