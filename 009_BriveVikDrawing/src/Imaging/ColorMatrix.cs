/*
 * Holds a 5x5 colour transformation as five separate float rows. The values can be reached by
 * [row, column] index, through the twenty-five MatrixRC properties, or as a copy through
 * GetMatrix. The parameterless constructor fills the diagonal with 1, and the array constructor
 * copies what it is given and pads the rest with 0. ImageAttributes.Clone rebuilds a matrix from
 * GetMatrix, which gives the clone rows of its own.
 */
using System;

namespace BriveVik.Drawing.Imaging
{
    /// <summary>
    /// 5x5 colour transformation (rows R, G, B, A, offset); mirrors
    /// System.Drawing.Imaging.ColorMatrix. A new matrix is the identity.
    /// </summary>
    public sealed class ColorMatrix
    {
        /// <summary>
        /// Always exactly five rows of five floats: both constructors build every row and nothing
        /// else assigns the field, so the indexer and properties never meet a null row.
        /// </summary>
        private readonly float[][] matrix;

        public ColorMatrix()
        {
            matrix = new float[5][];
            // Sets matrix[i][i] = 1 for i from 0 to 4, so for example the alpha row 3 reads {0, 0,
            // 0, 1, 0} and the offset row 4 ends in 1 as well.
            for (int i = 0; i < 5; i++)
            {
                matrix[i] = new float[5];
                matrix[i][i] = 1f;
            }
        }

        /// <summary>
        /// Copies the values; missing rows or columns stay 0.
        /// </summary>
        public ColorMatrix(float[][] newColorMatrix)
        {
            // Every row is allocated before anything is copied, so short or null input still
            // yields a full 5x5 matrix. For example, a 3x3 input fills the top-left block and
            // leaves rows 3 and 4 all 0, diagonal included.
            matrix = new float[5][];
            for (int i = 0; i < 5; i++)
            {
                matrix[i] = new float[5];
                // A null array, a missing row or a null row each leave that row at 0 instead of
                // throwing.
                if (newColorMatrix != null && i < newColorMatrix.Length && newColorMatrix[i] != null)
                {
                    // Values beyond the fifth column are ignored, so a row of six floats loses its
                    // last one.
                    for (int j = 0; j < 5 && j < newColorMatrix[i].Length; j++)
                        matrix[i][j] = newColorMatrix[i][j];
                }
            }
        }

        /// <summary>
        /// Indexes go straight to the arrays: row and column must be 0 to 4, otherwise the access
        /// throws IndexOutOfRangeException.
        /// </summary>
        public float this[int row, int column]
        {
            get { return matrix[row][column]; }
            set { matrix[row][column] = value; }
        }

        /// <summary>
        /// Each MatrixRC property reads or writes row R, column C; Matrix40 to Matrix43 sit in the
        /// offset row.
        /// </summary>
        public float Matrix00
        {
            get { return matrix[0][0]; }
            set { matrix[0][0] = value; }
        }

        public float Matrix01
        {
            get { return matrix[0][1]; }
            set { matrix[0][1] = value; }
        }

        public float Matrix02
        {
            get { return matrix[0][2]; }
            set { matrix[0][2] = value; }
        }

        public float Matrix03
        {
            get { return matrix[0][3]; }
            set { matrix[0][3] = value; }
        }

        public float Matrix04
        {
            get { return matrix[0][4]; }
            set { matrix[0][4] = value; }
        }

        public float Matrix10
        {
            get { return matrix[1][0]; }
            set { matrix[1][0] = value; }
        }

        public float Matrix11
        {
            get { return matrix[1][1]; }
            set { matrix[1][1] = value; }
        }

        public float Matrix12
        {
            get { return matrix[1][2]; }
            set { matrix[1][2] = value; }
        }

        public float Matrix13
        {
            get { return matrix[1][3]; }
            set { matrix[1][3] = value; }
        }

        public float Matrix14
        {
            get { return matrix[1][4]; }
            set { matrix[1][4] = value; }
        }

        public float Matrix20
        {
            get { return matrix[2][0]; }
            set { matrix[2][0] = value; }
        }

        public float Matrix21
        {
            get { return matrix[2][1]; }
            set { matrix[2][1] = value; }
        }

        public float Matrix22
        {
            get { return matrix[2][2]; }
            set { matrix[2][2] = value; }
        }

        public float Matrix23
        {
            get { return matrix[2][3]; }
            set { matrix[2][3] = value; }
        }

        public float Matrix24
        {
            get { return matrix[2][4]; }
            set { matrix[2][4] = value; }
        }

        public float Matrix30
        {
            get { return matrix[3][0]; }
            set { matrix[3][0] = value; }
        }

        public float Matrix31
        {
            get { return matrix[3][1]; }
            set { matrix[3][1] = value; }
        }

        public float Matrix32
        {
            get { return matrix[3][2]; }
            set { matrix[3][2] = value; }
        }

        public float Matrix33
        {
            get { return matrix[3][3]; }
            set { matrix[3][3] = value; }
        }

        public float Matrix34
        {
            get { return matrix[3][4]; }
            set { matrix[3][4] = value; }
        }

        public float Matrix40
        {
            get { return matrix[4][0]; }
            set { matrix[4][0] = value; }
        }

        public float Matrix41
        {
            get { return matrix[4][1]; }
            set { matrix[4][1] = value; }
        }

        public float Matrix42
        {
            get { return matrix[4][2]; }
            set { matrix[4][2] = value; }
        }

        public float Matrix43
        {
            get { return matrix[4][3]; }
            set { matrix[4][3] = value; }
        }

        public float Matrix44
        {
            get { return matrix[4][4]; }
            set { matrix[4][4] = value; }
        }

        /// <summary>
        /// A copy of the values, row by row.
        /// </summary>
        public float[][] GetMatrix()
        {
            // Clones each row, so the caller can change the returned arrays without touching this
            // matrix; for example, setting result[0][0] = 2 leaves Matrix00 as it was.
            var result = new float[5][];
            for (int i = 0; i < 5; i++)
                result[i] = (float[])matrix[i].Clone();
            return result;
        }
    }
}
