/*
 * Value type pairing a start index with a length. Equals and the == and != operators all compare
 * the two fields.
 */
namespace BriveVik.Drawing
{
    public struct CharacterRange
    {
        public CharacterRange(int First, int Length)
        {
            this.First = First;
            this.Length = Length;
        }

        public int First { get; set; }
        public int Length { get; set; }

        public override bool Equals(object obj)
        {
            // A null argument, or a boxed value of any other type, is never equal.
            if (obj == null || obj.GetType() != typeof(CharacterRange))
            {
                return false;
            }
            CharacterRange o = (CharacterRange)obj;
            return First == o.First && Length == o.Length;
        }

        public override int GetHashCode()
        {
            return First << 8 + Length;
        }

        public static bool operator ==(CharacterRange cr1, CharacterRange cr2)
        {
            return cr1.First == cr2.First && cr1.Length == cr2.Length;
        }

        public static bool operator !=(CharacterRange cr1, CharacterRange cr2)
        {
            // Defined through ==, so the two operators can never disagree.
            return !(cr1 == cr2);
        }
    }
}
