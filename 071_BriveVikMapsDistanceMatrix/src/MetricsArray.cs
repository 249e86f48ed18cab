/*
 * Stores a square matrix of metrics in one flat array of double, float, uint or ushort. The array
 * holds either the full matrix (n*n cells) or one triangle without the diagonal (n(n-1)/2 cells)
 * for symmetric data. Values are divided by PreMultiplier when stored and multiplied by it when
 * read, so small integer types can hold scaled values. The indexer checks bounds against Length,
 * the row count, then maps the pair to a flat index through GetCommonIndex. Read and Write move
 * only raw elements, so storage type, element count, multiplier and layout must come from
 * elsewhere.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;

namespace BriveVik.Maps.DistanceMatrix
{
    public class MetricsArray
    {
        /// <summary>
        /// Only the array matching MetricsStorageType is set, and the others stay null.
        /// </summary>
        private double[] _doubleArray;
        private float[] _floatArray;
        private uint[] _intArray;
        private ushort[] _shortArray;

        /// <summary>
        /// Scale between real values and stored units: stored = value / PreMultiplier. Example:
        /// with 0.1, a distance of 123.4 is stored as 1234 in an integer array and read back as
        /// 123.4.
        /// </summary>
        public double PreMultiplier { get; private set; } = 1.0;

        /// <summary>
        /// Takes the row count, and the assertion checks that it survives the round trip to storage
        /// length and back. Example: 4 rows in Half need 6 cells, and CalcStride(6, Half) gives 4
        /// again. An unknown storage type allocates no array.
        /// </summary>
        public MetricsArray(MetricsStorageTypes storageType, int length, 
            double preMultiplier = 1.0, MatrixStorage matrixStorage = MatrixStorage.Full)
        {
            this.Length = length;
            this.MetricsStorageType = storageType;
            this.PreMultiplier = preMultiplier;
            this.MatrixStorage = matrixStorage;

            this.StorageLength = CalcStorageLength(length, matrixStorage);

            LtDebug.Assert(CalcStride(this.StorageLength, matrixStorage) == this.Length);

            switch (this.MetricsStorageType)
            {
                case MetricsStorageTypes.Double:
                    _doubleArray = new double[StorageLength];
                    break;
                case MetricsStorageTypes.Single:
                    _floatArray = new float[StorageLength];
                    break;
                case MetricsStorageTypes.Integer:
                    _intArray = new uint[StorageLength];
                    break;
                case MetricsStorageTypes.Short:
                    _shortArray = new ushort[StorageLength];
                    break;
            }
        }

        /// <summary>
        /// Wraps the given array as it is, and Length is derived from its element count. A Full
        /// array of 10 elements gives 3 rows, and a null array gives 0; the other three array
        /// overloads work the same way.
        /// </summary>
        public MetricsArray(double[] metrics, double preMultiplier = 1.0, MatrixStorage matrixStorage = MatrixStorage.Full)
        {
            this._doubleArray = metrics;
            this.StorageLength = _doubleArray?.Length ?? 0;
            this.MetricsStorageType = MetricsStorageTypes.Double;
            this.PreMultiplier = preMultiplier;
            this.MatrixStorage = matrixStorage;
            this.Length = CalcStride(this.StorageLength, matrixStorage);
        }

        public MetricsArray(float[] metrics, double preMultiplier = 1.0, MatrixStorage matrixStorage = MatrixStorage.Full)
        {
            this._floatArray = metrics;
            this.StorageLength = _floatArray?.Length ?? 0;
            this.MetricsStorageType = MetricsStorageTypes.Single;
            this.PreMultiplier = preMultiplier;
            this.MatrixStorage = matrixStorage;
            this.Length = CalcStride(this.StorageLength, matrixStorage);
        }

        public MetricsArray(uint[] metrics, double preMultiplier = 1.0, MatrixStorage matrixStorage = MatrixStorage.Full)
        {
            this._intArray = metrics;
            this.StorageLength = _intArray?.Length ?? 0;
            this.MetricsStorageType = MetricsStorageTypes.Integer;
            this.PreMultiplier = preMultiplier;
            this.MatrixStorage = matrixStorage;
            this.Length = CalcStride(this.StorageLength, matrixStorage);
        }

        public MetricsArray(ushort[] metrics, double preMultiplier = 1.0, MatrixStorage matrixStorage = MatrixStorage.Full)
        {
            this._shortArray = metrics;
            this.StorageLength = _shortArray?.Length ?? 0;
            this.MetricsStorageType = MetricsStorageTypes.Short;
            this.PreMultiplier = preMultiplier;
            this.MatrixStorage = matrixStorage;
            this.Length = CalcStride(this.StorageLength, matrixStorage);
        }

        /// <summary>Die Anzahl der Elemente im Array.</summary>
        internal int StorageLength { get; set; }

        public int Length { get; set; }

        /// <summary>
        /// Inverts CalcStorageLength. Full takes the square root, and Half solves n(n-1)/2 =
        /// length, adding 0.5 before truncating. Example: 6 cells give (int)(0.5 + 3.5) = 4 rows.
        /// </summary>
        private static int CalcStride(int length, MatrixStorage matrixStorage)
        {
            if (matrixStorage == MatrixStorage.Full)
            {
                return (int)Math.Sqrt(length);
            }
            else
            {
                return (int)(0.5 + Math.Sqrt(0.25 + 2 * length));
            }
        }

        /// <summary>Berechnet die tatsächlich zu speichernde Anzahl der Elemente.</summary>
        private static int CalcStorageLength(int length, MatrixStorage matrixStorage)
        {
            if (matrixStorage == MatrixStorage.Full)
            {
                return length * length;
            }
            else
            {
                // The diagonal is not stored and reads as zero.
                return (length * (length - 1)) / 2;
            }
        }

        /// <summary>
        /// Both indices must lie in [0, Length), or ArgumentOutOfRangeException is thrown. In Half
        /// layout [a,b] and [b,a] address the same cell.
        /// </summary>
        public double this[int from, int to]
        {
            get
            {
                if (from < 0 || from >= this.Length)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (to < 0 || to >= this.Length)
                {
                    throw new ArgumentOutOfRangeException();
                }

                var d = GetValue(from, to);
                return d;
            }
            set
            {
                if (from < 0 || from >= this.Length)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (to < 0 || to >= this.Length)
                {
                    throw new ArgumentOutOfRangeException();
                }

                SetValue(from, to, value);
            }
        }

        public MetricsStorageTypes MetricsStorageType { get; private set; }
        public MatrixStorage MatrixStorage { get; private set; }

        /// <summary>
        /// length is the element count, not the row count, and the byte count is length times the
        /// element size of 8, 4, 4 or 2. If the stream ends early, ReadBytes returns fewer bytes
        /// and BlockCopy throws ArgumentException. Bytes are copied in memory order, the same order
        /// Write uses.
        /// </summary>
        public static MetricsArray Read(BinaryReader reader, int length, MetricsStorageTypes metricsStorageType, double preMultiplier, MatrixStorage matrixStorage)
        {
            switch (metricsStorageType)
            {
                case MetricsStorageTypes.Double:
                    {
                        double[] metrics = new double[length];
                        int bufferLength = length * 8;
                        var buffer = reader.ReadBytes(bufferLength);
                        Buffer.BlockCopy(buffer, 0, metrics, 0, length * 8);
                        return new MetricsArray(metrics, preMultiplier, matrixStorage);
                    }
                case MetricsStorageTypes.Single:
                    {
                        float[] metrics = new float[length];
                        int bufferLength = length * 4;
                        var buffer = reader.ReadBytes(bufferLength);
                        Buffer.BlockCopy(buffer, 0, metrics, 0, length * 4);
                        return new MetricsArray(metrics, preMultiplier, matrixStorage);
                    }
                case MetricsStorageTypes.Integer:
                    {
                        uint[] metrics = new uint[length];
                        int bufferLength = length * 4;
                        var buffer = reader.ReadBytes(bufferLength);
                        Buffer.BlockCopy(buffer, 0, metrics, 0, length * 4);
                        return new MetricsArray(metrics, preMultiplier, matrixStorage);
                    }
                case MetricsStorageTypes.Short:
                    {
                        ushort[] metrics = new ushort[length];
                        int bufferLength = length * 2;
                        var buffer = reader.ReadBytes(bufferLength);
                        Buffer.BlockCopy(buffer, 0, metrics, 0, length * 2);
                        return new MetricsArray(metrics, preMultiplier, matrixStorage);
                    }
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>Wirft eine Exception, wenn der Platzbedarf des Arrays int.MaxValue bytes übersteigt.</summary>
        private static void ThrowIfArrayTooLarge(int arrayLength, int elementSize)
        {
            if ((long)arrayLength * elementSize > Int32.MaxValue)
            {
                throw new ArgumentException(string.Format("Die verwendete Matrix ist zu groß ({0}); Maximale Größe: {1}.",
                    arrayLength, Math.Floor(Math.Sqrt(Int32.MaxValue / elementSize))));
            }
        }

        /// <summary>
        /// Writes the raw elements with no header, after checking that their byte size fits in an
        /// int.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            var metricsStorageType = this.MetricsStorageType;

            Contract.Requires(metricsStorageType == MetricsStorageTypes.Double ||
                metricsStorageType == MetricsStorageTypes.Single ||
                metricsStorageType == MetricsStorageTypes.Integer ||
                metricsStorageType == MetricsStorageTypes.Short);

            switch (metricsStorageType)
            {
                case MetricsStorageTypes.Double:
                    {
                        ThrowIfArrayTooLarge(_doubleArray.Length, 8);
                        int bufferLength = _doubleArray.Length * 8;
                        var buffer = new byte[bufferLength];
                        Buffer.BlockCopy(_doubleArray, 0, buffer, 0, bufferLength);
                        writer.Write(buffer);
                        break;
                    }

                case MetricsStorageTypes.Single:
                    {
                        ThrowIfArrayTooLarge(_floatArray.Length, 4);
                        int bufferLength = _floatArray.Length * 4;
                        var buffer = new byte[bufferLength];
                        Buffer.BlockCopy(_floatArray, 0, buffer, 0, bufferLength);
                        writer.Write(buffer);
                        break;
                    }

                case MetricsStorageTypes.Integer:
                    {
                        ThrowIfArrayTooLarge(_intArray.Length, 4);
                        int bufferLength = _intArray.Length * 4;
                        var buffer = new byte[bufferLength];
                        Buffer.BlockCopy(_intArray, 0, buffer, 0, bufferLength);
                        writer.Write(buffer);
                        break;
                    }

                case MetricsStorageTypes.Short:
                    {
                        ThrowIfArrayTooLarge(_shortArray.Length, 2);
                        int bufferLength = _shortArray.Length * 2;
                        var buffer = new byte[bufferLength];
                        Buffer.BlockCopy(_shortArray, 0, buffer, 0, bufferLength);
                        writer.Write(buffer);
                        break;
                    }

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Full is row-major, idx = from * Length + to. Half places column t's cells f &lt; t after
        /// the t(t-1)/2 cells of earlier columns; for example [3,1] and [1,3] both give 3 + 1 = 4.
        /// The diagonal maps to -1, which GetArrayValue reads as 0 and SetValue ignores.
        /// </summary>
        private int GetCommonIndex(int fromIdx, int toIdx)
        {
            if (this.MatrixStorage == MatrixStorage.Full)
            {
                int idx = (fromIdx * this.Length) + toIdx;
                return idx;
            }
            else if (this.MatrixStorage == MatrixStorage.Half)
            {
                if (fromIdx == toIdx)
                {
                    return -1; // x=> x
                }

                int f = Math.Min(fromIdx, toIdx);
                int t = Math.Max(fromIdx, toIdx);
                int colOffset = (t * (t - 1)) / 2;
                int idx = colOffset + f;
                return idx;
            }
            else throw new NotSupportedException();
        }

        private double GetValue(int fromIdx, int toIdx)
        {
            int idx = this.GetCommonIndex(fromIdx, toIdx);
            var val = this.GetArrayValue(idx);
            return val;
        }

        /// <summary>
        /// Any other storage type reads as 0.
        /// </summary>
        private double GetArrayValue(int index)
        {
            if (index < 0)
            {
                return 0;
            }

            switch (this.MetricsStorageType)
            {
                case MetricsStorageTypes.Double:
                    return this._doubleArray[index] * this.PreMultiplier;
                case MetricsStorageTypes.Single:
                    return this._floatArray[index] * this.PreMultiplier;
                case MetricsStorageTypes.Integer:
                    return this._intArray[index] * this.PreMultiplier;
                case MetricsStorageTypes.Short:
                    return this._shortArray[index] * this.PreMultiplier;
                default:
                    return 0.0;
            }
        }

        private void SetValue(int fromIdx, int toIdx, double d)
        {
            int idx = GetCommonIndex(fromIdx, toIdx);
            if (idx < 0)
            {
                return;
            }

            SetArrayValue(idx, d);
        }

        private void SetArrayValue(int index, double d)
        {
            switch (MetricsStorageType)
            {
                case MetricsStorageTypes.Double:
                    {
                        this._doubleArray[index] = d / this.PreMultiplier;
                        break;
                    }
                // The float cast can lose precision beyond about seven significant digits.
                case MetricsStorageTypes.Single:
                    {
                        this._floatArray[index] = (float)(d / this.PreMultiplier);
                        break;
                    }
                case MetricsStorageTypes.Integer:
                    {
                        // Negative or too large values are not checked here; the value is rounded
                        // to the nearest whole number.
                        this._intArray[index] = (uint)Math.Round(d / this.PreMultiplier);
                        break;
                    }
                case MetricsStorageTypes.Short:
                    {
                        // Rounded before the check, so 65535.4 stored units still fit and 65535.6
                        // throw.
                        var val = (uint)Math.Round(d / this.PreMultiplier);
                        if (val > UInt16.MaxValue)
                        {
                            throw new OverflowException(String.Format("Dieser Wert kann im gewählten Storage-Typ {0} nicht gespeichert werden.", this.MetricsStorageType));
                        }
                        this._shortArray[index] = (ushort)val;
                        break;
                    }
            }
        }
    }
}
