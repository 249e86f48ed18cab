/*
 * Accumulates integer weights on a row-major width×height grid by adding filled ellipses, either
 * cell by cell in PutEllipse or as a bilinear gradient over the clipped bounding box from four
 * corner values in PutGradient. Both take the same arguments and add to the cells rather than
 * overwrite them. For the degressive weighting modes the value falls from full at the center
 * toward the ellipse edge, linearly or quadratically, using distances from the shared fixed-point
 * root GetSqrtMal100; any other mode adds the value unchanged. ShouldUseGradientReplacement
 * reports when the matrix is small against the ellipse and the center lies outside it.
 */
using System;
using System.Linq;

using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl;

namespace BriveVik.Maps.Analysis.Common.Data;

public class IntegerMatrix {
    /// <summary>
    /// Row-major cells: cell (x, y) sits at y * width + x, and all start at 0.
    /// </summary>
    private int[] m_matrix;
    private int m_width;
    private int m_height;
    /// <summary>
    /// Caps how many distinct weights PutEllipse computes per row; the other columns reuse the last
    /// one.
    /// </summary>
    private int m_maxGradientSteps = 64;
    private WeightingMode m_weightingMode;

    /// <summary>
    /// Table of (int)(sqrt(i / 100) * 100) for i from 0 to 100, built on the first GetSqrtMal100
    /// call and shared by every instance.
    /// </summary>
    private static int[] s_Sqrt100;

    public IntegerMatrix(int width, int height) {
        m_width = width;
        m_height = height;
        m_matrix = new int[width * height];
    }

    public IntegerMatrix(int width, int height, WeightingMode wm)
        : this(width, height) {
        WeightingMode = wm;
    }

    public int Width { get { return m_width; } }

    public int Height { get { return m_height; } }

    /// <summary>
    /// Returns the backing array itself, so changes made through it show up in the matrix.
    /// </summary>
    public int[] Matrix { get { return m_matrix; } }

    public Drawing.Rectangle Bounds { get {
            return new Drawing.Rectangle(0, 0, Width, Height);
        } }

    public WeightingMode WeightingMode { get { return m_weightingMode; } set { m_weightingMode = value; } }

    public int MaxGradientSteps {
        get {
            return m_maxGradientSteps;
        }
        set {
            // Zero is refused because PutEllipse divides a row's half width by this value.
            if (value <= 0) {
                throw new ArgumentOutOfRangeException();
            }
            m_maxGradientSteps = value;
        }
    }

    /// <summary>
    /// True only when the matrix is at most a quarter of the ellipse in both directions and, unless
    /// the ellipse is wider than 1000, the midpoint lies outside the open range (0, Width) and
    /// outside (0, Height). E.g. a 100×100 matrix with a 500×500 ellipse gives true for midpoint
    /// (-20, 300) and false for (50, 300).
    /// </summary>
    public bool ShouldUseGradientReplacement(int midpointX, int midpointY, int circleWidth, int circleHeight) {
        if (Width > circleWidth / 4 || Height > circleHeight / 4) {
            return false;
        }

        if (circleWidth > 1000) {
            return true;
        }

        if (midpointX > 0 && midpointX < Width) {
            return false;
        }

        if (midpointY > 0 && midpointY < Height) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Approximates the ellipse by a gradient over its bounding box clipped to the matrix: only the
    /// four corners get the distance weighting, and every cell in the box is blended from them.
    /// Zero or negative sizes, an empty matrix or a zero value add nothing.
    /// </summary>
    public void PutGradient(int midX, int midY, int circleWidth, int circleHeight, int value) {
        if (circleHeight <= 0 || circleWidth <= 0 || Height <= 0 || Width <= 0) {
            return;
        }

        if (value == 0) {
            return;
        }

        // a is the vertical and b the horizontal half axis; the falloff is measured in units of a.
        int a = circleHeight / 2;
        int b = circleWidth / 2;

        long aTimes100 = a * 100;
        long quadraticA = a * a;

        // Clip the bounding box to the matrix, upper ends exclusive; e.g. midY 5, a 10 and Height
        // 8 give rows 0 up to 8.
        int minY = Math.Max(0, Math.Min(midY - a, Height));
        int maxY = Math.Max(0, Math.Min(midY + a, Height));
        int minX = Math.Max(0, Math.Min(midX - b, Width));
        int maxX = Math.Max(0, Math.Min(midX + b, Width));

        // Nothing to write when the box lies fully outside the matrix and so collapses to no rows
        // or no columns.
        if (minY == maxY || minX == maxX) {
            return;
        }

        int value00 = 0;
        int value01 = 0;
        int value10 = 0;
        int value11 = 0;

        // Weighted value at each corner of the clipped box: value00 at (minX, minY), value01 at
        // (minX, maxY), value10 at (maxX, minY), value11 at (maxX, maxY).
        for (int yMinOrMax = 0; yMinOrMax <= 1; yMinOrMax++) {
            long yToPut = (yMinOrMax == 0) ? minY : maxY;
            long cornerOffsetY = Math.Abs(yToPut - midY);

            for (int xMinOrMax = 0; xMinOrMax <= 1; xMinOrMax++) {
                long xToPut = (xMinOrMax == 0) ? minX : maxX;
                long cornerOffsetX = Math.Abs(xToPut - midX);

                int v = value;

                if (WeightingMode == WeightingMode.WeightLinearDegressive ||
                    WeightingMode == WeightingMode.WeightQuadraticDegressive) {
                    // scale to ellipse
                    long xd = (int)(cornerOffsetX * circleHeight / circleWidth);
                    // xd is the horizontal offset rescaled by height/width, so the ellipse turns
                    // into a circle of radius a; e.g. width 40, height 20 and offset 10 give xd 5.
                    long xyd = xd * xd + cornerOffsetY * cornerOffsetY;
                    // Distance from the center times 100, so yToUse = (a - distance) * 100 is a *
                    // 100 at the center and 0 at or beyond the edge.
                    long xydSqrt0To100 = GetSqrtMal100(xyd * 100);

                    long yToUse = aTimes100 - xydSqrt0To100;

                    if (yToUse < 0) {
                        yToUse = 0;
                    }

                    // this conversion may go to multiplication overflow but the values aren't humongus
                    long maxMult = Math.Abs(int.MaxValue / v);
                    long x = aTimes100;
                    if (maxMult < 0) {
                        throw new InvalidOperationException("maxMult < 0");
                    }

                    // Shift both by 4 bits together until each fits int.MaxValue / |v|; their
                    // ratio stays roughly the same and the product with v fits an int.
                    while (yToUse > maxMult || x > maxMult) {
                        yToUse >>= 4;
                        x >>= 4;
                    }

                    // Linear gives v * (a - d) / a, quadratic applies that ratio twice; e.g. value
                    // 100, a 10, d 5: yToUse 500 and x 1000 give 50 linear and 25 quadratic.
                    if (WeightingMode == WeightingMode.WeightLinearDegressive) {
                        v = (int)(v * yToUse / x);
                    } else if (WeightingMode == WeightingMode.WeightQuadraticDegressive) {
                        v = (int)(v * yToUse / x * yToUse / x);
                    }
                    TraceHelper.Assert((v >= 0) ^ value <= 0, false);
                }

                // make sure that circles actually reach 100% by making the last value nonzero
                if (value > 0 && v == 0) {
                    v = 1;
                } else if (value < 0 && v == 0) {
                    v = -1;
                }

                if (yMinOrMax == 0 && xMinOrMax == 0) {
                    value00 = v;
                } else if (yMinOrMax == 1 && xMinOrMax == 0) {
                    value01 = v;
                } else if (yMinOrMax == 0 && xMinOrMax == 1) {
                    value10 = v;
                } else {
                    value11 = v;
                }
            }
        }

        // make a gradient on the bounding box of the ellipse center around the center (iff the ellipse is no smaller than the bounding box)
        int deltaX = maxX - minX;
        int deltaY = maxY - minY;

        // Bilinear blend of the corner values with weights in tenths; the four weight products
        // always sum to 100, hence the division by 100. At (minX, minY) both factors are 0 and the
        // cell receives exactly value00.
        for (int x = minX; x < maxX; x++) {
            // Integer tenths: with deltaX 30, x - minX = 15 gives 5; maxX itself is never written,
            // so the factor stays below 10.
            int valueInterpolationFactorX = (x - minX) * 10 / deltaX; // from 0 to 10


            int lobjectLeftFactor = 10 - valueInterpolationFactorX; // from 10 to 0

            for (int y = minY; y < maxY; y++) {
                int valueInterpolationFactorY = (y - minY) * 10 / deltaY; // from 0 to 10

                int lvalueObjectBottomFactor = 10 - valueInterpolationFactorY; // from 10 to 0

                // interpolate the values
                int valueToWrite = value00 * lobjectLeftFactor * lvalueObjectBottomFactor + // 00-Wert zwischen oben und Mitte zwischen links und Mitte
                                    value01 * lobjectLeftFactor * valueInterpolationFactorY + // 01-Wert zwischen oben und Mitte zwischen links und rechts
                                    value10 * valueInterpolationFactorX * lvalueObjectBottomFactor + // 10-Wert zwischen oben und unten zwischen links und Mitte
                                    value11 * valueInterpolationFactorX * valueInterpolationFactorY; // 11-Wert zwischen oben und unten zwischen links und rechts

                valueToWrite /= 100; // scale back

                int i = GetIndex(Width, x, y);
                // Adds to the cell, so overlapping calls accumulate.
                m_matrix[i] += valueToWrite;
            }
        }
    }

    /// <summary>
    /// Adds value to the cells inside the ellipse by walking one quarter of the offsets (row offset
    /// g, column offset x) and mirroring each into up to four cells. The center gets the full
    /// value; for the degressive modes other cells get the distance falloff. Zero or negative
    /// sizes, an empty matrix or a zero value add nothing.
    /// </summary>
    public void PutEllipse(int midX, int midY, int circleWidth, int circleHeight, int value) {
        if (circleHeight <= 0 || circleWidth <= 0 || Height <= 0 || Width <= 0) {
            return;
        }

        if (value == 0) {
            return;
        }



        int a = circleHeight / 2;
        int b = circleWidth / 2;

        int aTimes100 = a * 100;
        int quadraticA = a * a;

        int minY = Math.Max(-midY, midY - Height);
        minY = Math.Max(minY, 0);

        // maxY is capped at a, so g never exceeds the half height and the root argument below
        // stays non-negative.
        int maxY = Math.Max(midY, Height - midY);
        maxY = Math.Min(maxY, a);

        int minX = Math.Max(-midX, midX - Width);
        minX = Math.Max(minX, 0);

        int maxX = Math.Max(midX, Width - midX);
        maxX = Math.Min(maxX, b);

        // Each row offset g covers rows midY + g and midY - g, and each of the two is skipped on
        // its own when it falls outside the matrix.
        for (int g = minY; g <= maxY; g++) {
            int y0 = midY + g;
            int y1 = midY - g;

            bool isValidY0 = y0 >= 0 && y0 < Height;
            bool isValidY1 = y1 >= 0 && y1 < Height;

            if (isValidY0 || isValidY1) {
                // The vertical offset stays on the vertical scale of the half height a; the
                // column offset is scaled by height/width below.
                int xForG = g;

                // Half width of the ellipse at offset g, b * sqrt(1 - g²/a²) in integers; e.g. a
                // 10, b 20, g 6: 100 - 36 = 64, root 80, hMax 16.
                int hMax = a == 0 ? 0 : (b * GetSqrtMal100(100 - g * g * 100 / (a * a)) / 100);

                int lminX = Math.Max(0, midX - hMax);

                // int.MaxValue means no weight has been computed yet in this row, so the first
                // visited column always computes one.
                int lastUsedValue = int.MaxValue;

                int lmaxX = Math.Min(maxX, hMax);

                // When hMax exceeds MaxGradientSteps, only every hDivisor-th column computes its
                // weight and the columns between reuse the last one; e.g. hMax 640 with 64 steps
                // gives hDivisor 10.
                int hDivisor = Math.Max(1, hMax / MaxGradientSteps);

                for (int x = minX; x <= lmaxX; x++) {
                    int x0 = midX + x;
                    int x1 = midX - x;

                    bool isValidX0 = x0 >= 0 && x0 < Width;
                    bool isValidX1 = x1 >= 0 && x1 < Width;

                    if (isValidX0 || isValidX1) {


                        int lvalue = value;

                        // The center cell (x 0, g 0) keeps the full, unweighted value.
                        if (x != 0 || g != 0) {
                            if (hDivisor > 1 && x % hDivisor > 0 && lastUsedValue != int.MaxValue) {
                                lvalue = lastUsedValue;
                            } else if (WeightingMode == WeightingMode.WeightLinearDegressive || WeightingMode == WeightingMode.WeightQuadraticDegressive) {
                                // Same circle scaling as in PutGradient: the column offset times
                                // height/width, combined with g into a distance from the center.
                                long xScaled = (long)x * circleHeight / circleWidth;
                                long xyMal100Squared = xScaled * xScaled + (long)xForG * xForG;
                                int xyMal100SquaredSqrtMal100 = (int)GetSqrtMal100(xyMal100Squared * 100);

                                int valueToUse = aTimes100 - xyMal100SquaredSqrtMal100;
                                if (valueToUse < 0) {
                                    valueToUse = 0;
                                }

                                // do not detect overflows during multiplication but make sure denominator and divisor in an valid range
                                int vall = lvalue >= 0 ? lvalue : -lvalue;
                                int divValue = int.MaxValue / vall;
                                int divValueTimes100 = aTimes100;

                                TraceHelper.Assert(divValue >= 0);

                                // Both shrink by 16 together until each fits int.MaxValue /
                                // |value|, which keeps lvalue * valueToUse in int range.
                                while (valueToUse > divValue || divValueTimes100 > divValue) {

                                    valueToUse >>= 4;
                                    divValueTimes100 >>= 4;
                                }
                                // The result is 0 anyway; a divisor of 1 keeps the division
                                // defined if the shifting drove it to 0.
                                if (valueToUse == 0) {
                                    divValueTimes100 = 1;
                                }

                                if (WeightingMode == WeightingMode.WeightLinearDegressive) {
                                    lvalue = (lvalue * valueToUse) / divValueTimes100;

                                } else if (WeightingMode == WeightingMode.WeightQuadraticDegressive) {
                                    lvalue = lvalue * valueToUse / divValueTimes100 * valueToUse / divValueTimes100;
                                }
                            }
                        }

                        // make sure that circles actually reach 100% by making the last value nonzero
                        if (value > 0 && lvalue == 0) {
                            lvalue = 1;
                        } else if (value < 0 && lvalue == 0) {
                            lvalue = -1;
                        }

                        if (lvalue == 0) {
                            // fill rest of ellipse (if weighted it may fall below 1)
                            break;
                        }

                        lastUsedValue = lvalue;

                        int l;

                        // Mirror the offset into up to four cells; the x0 != x1 and y0 != y1
                        // checks keep the center column and the center row from being added twice.
                        if (isValidX0 && isValidY0) {
                            l = GetIndex(Width, x0, y0);
                            m_matrix[l] += lvalue;
                        }

                        if (isValidX1 && isValidY0 && x0 != x1) {
                            l = GetIndex(Width, x1, y0);
                            m_matrix[l] += lvalue;
                        }

                        if (isValidX0 && isValidY1 && y0 != y1) {
                            l = GetIndex(Width, x0, y1);
                            m_matrix[l] += lvalue;
                        }

                        if (isValidX1 && isValidY1 && x0 != x1 && y0 != y1) {
                            l = GetIndex(Width, x1, y1);
                            m_matrix[l] += lvalue;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Row-major index; e.g. width 100 with x 3 and y 2 gives 203.
    /// </summary>
    private int GetIndex(int width, int x, int y) {
        return y * width + x;
    }

    private bool IsInRange(int n, int range) {
        return n >= 0 && n < range;
    }

    private bool IsValidCoord(int x, int y, int width, int height) {
        return x >= 0 && y >= 0 && x < width && y < height;
    }

    /// <summary>
    /// Gibt die auf ganze Zahlen gerundete Wurzel des Argumentes * 100 zurück
    /// </summary>
    private int GetSqrtMal100(int xMult100) {
        if (xMult100 < 0) {
            throw new ArgumentOutOfRangeException("xMult100", "xMult100 < 0");
        }

        // Scale the argument into 0..100 for the table: dividing it by 100, 9 or 4 divides the
        // root by 10, 3 or 2, which the factor multiplies back. E.g. 2500: /9 gives 277 with
        // factor 3, /4 gives 69 with factor 6, table[69] is 83, result 498 against the exact 500.
        int preDividerTimes100 = 1;

        while (xMult100 > 10000) {
            xMult100 /= 100;
            preDividerTimes100 *= 10;
        }
        while (xMult100 > 1000) {
            xMult100 /= 9;
            preDividerTimes100 *= 3;
        }
        while (xMult100 > 100) {
            xMult100 /= 4;
            preDividerTimes100 *= 2;
        }

        if (s_Sqrt100 == null) {
            s_Sqrt100 = new int[101];

            for (int i = 0; i <= 100; i++) {
                s_Sqrt100[i] = (int)(Math.Sqrt(i / 100.0) * 100.0);
            }
        }

        if (xMult100 < 0 || xMult100 > 100) {
            throw new ArgumentOutOfRangeException("xMult100");
        }

        return s_Sqrt100[xMult100] * preDividerTimes100;
    }

    /// <summary>
    /// Divides by 100, and so the root by 10, until the argument fits an int, then uses the int
    /// version; the dropped digits make the root approximate.
    /// </summary>
    private long GetSqrtMal100(long xMult100) {
        long preDividerTimes100 = 1;

        while (xMult100 > int.MaxValue) {
            xMult100 /= 100;
            preDividerTimes100 *= 10;
        }

        int sqrtmal100 = GetSqrtMal100((int)xMult100);

        return preDividerTimes100 * sqrtmal100;
    }
}
