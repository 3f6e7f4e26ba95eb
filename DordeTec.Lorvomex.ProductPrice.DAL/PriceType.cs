/*
 * Maps a numeric price type id to a PriceTypeShort holding that id and a short name. PriceTypeGet
 * compares the input against each id in the nested ValueId class and pairs a match with the
 * ValueName property of the same name. A new price type therefore needs an entry in both nested
 * classes and a branch in the comparison chain. Ids that match nothing still produce a result,
 * carrying the input id and the name "None.".
 */
using DordeTec.Lorvomex.ProductPrice.Model;

namespace DordeTec.Lorvomex.ProductPrice.DAL
{
   public static class PriceType
    {
        /// <summary>
        /// Returns a new PriceTypeShort on every call, even for repeated ids. Every ValueId value
        /// is distinct, so at most one branch can match and the order of the checks does not change
        /// the result. Example: 17 equals SellPrice_F, so the result is (17, "F"), while 7, 12 or 0
        /// match no branch and give (7, "None."), (12, "None.") and (0, "None.").
        /// </summary>
        public static PriceTypeShort PriceTypeGet(int valueID)
        {
            if (valueID == ValueId.BasePrice)
                return new PriceTypeShort(ValueId.BasePrice, ValueName.BasePrice);
            else if (valueID == ValueId.BuyerPrice)
                return new PriceTypeShort(ValueId.BuyerPrice, ValueName.BuyerPrice);
            else if (valueID == ValueId.SellPrice_A)
                return new PriceTypeShort(ValueId.SellPrice_A, ValueName.SellPrice_A);
            else if (valueID == ValueId.SellPrice_B)
                return new PriceTypeShort(ValueId.SellPrice_B, ValueName.SellPrice_B);
            else if (valueID == ValueId.SellPrice_C)
                return new PriceTypeShort(ValueId.SellPrice_C, ValueName.SellPrice_C);
            else if (valueID == ValueId.SellPrice_D)
                return new PriceTypeShort(ValueId.SellPrice_D, ValueName.SellPrice_D);
            else if (valueID == ValueId.SellPrice_E)
                return new PriceTypeShort(ValueId.SellPrice_E, ValueName.SellPrice_E);
            else if (valueID == ValueId.SellPrice_F)
                return new PriceTypeShort(ValueId.SellPrice_F, ValueName.SellPrice_F);
            else if (valueID == ValueId.SellPrice_G)
                return new PriceTypeShort(ValueId.SellPrice_G, ValueName.SellPrice_G);
            else if (valueID == ValueId.SellPrice_H)
                return new PriceTypeShort(ValueId.SellPrice_H, ValueName.SellPrice_H);
            else if (valueID == ValueId.SellPrice_I)
                return new PriceTypeShort(ValueId.SellPrice_I, ValueName.SellPrice_I);
            else if (valueID == ValueId.SellPrice_indywidualna)
                return new PriceTypeShort(ValueId.SellPrice_indywidualna, ValueName.SellPrice_indywidualna);
            else if (valueID == ValueId.SellPrice_J)
                return new PriceTypeShort(ValueId.SellPrice_J, ValueName.SellPrice_J);
            else if (valueID == ValueId.SellPrice_K)
                return new PriceTypeShort(ValueId.SellPrice_K, ValueName.SellPrice_K);
            else if (valueID == ValueId.SellPrice_L)
                return new PriceTypeShort(ValueId.SellPrice_L, ValueName.SellPrice_L);
            else if (valueID == ValueId.SellPrice_M)
                return new PriceTypeShort(ValueId.SellPrice_M, ValueName.SellPrice_M);
            else if (valueID == ValueId.SellPrice_N)
                return new PriceTypeShort(ValueId.SellPrice_N, ValueName.SellPrice_N);
            else if (valueID == ValueId.SellPrice_O)
                return new PriceTypeShort(ValueId.SellPrice_O, ValueName.SellPrice_O);
            else if (valueID == ValueId.SellPrice_P)
                return new PriceTypeShort(ValueId.SellPrice_P, ValueName.SellPrice_P);
            else if (valueID == ValueId.SellPrice_Q)
                return new PriceTypeShort(ValueId.SellPrice_Q, ValueName.SellPrice_Q);
            else if (valueID == ValueId.SellPrice_R)
                return new PriceTypeShort(ValueId.SellPrice_R, ValueName.SellPrice_R);
            else if (valueID == ValueId.SellPrice_S)
                return new PriceTypeShort(ValueId.SellPrice_S, ValueName.SellPrice_S);
            else if (valueID == ValueId.SellPrice_T)
                return new PriceTypeShort(ValueId.SellPrice_T, ValueName.SellPrice_T);
            else               
                return new PriceTypeShort(valueID, "None.");
            
        }
        /// <summary>
        /// The known ids are 1 to 6, 8 and 16 to 31; 7 and 9 to 15 have no entry and fall to the
        /// "None." branch of PriceTypeGet. Each member is a property getter returning a constant,
        /// not a const field, so none of them can serve as a switch case label, and each is
        /// evaluated at every comparison.
        /// </summary>
        public static class ValueId
        {
            public static int BuyerPrice => 6;
            public static int BasePrice => 8;
            public static int SellPrice_A => 1;
            public static int SellPrice_B => 2;
            public static int SellPrice_C => 3;
            public static int SellPrice_D => 4;
            /// <summary>
            /// SellPrice_indywidualna takes id 5, so the lettered prices jump from D at 4 to E at
            /// 16.
            /// </summary>
            public static int SellPrice_indywidualna => 5;

            public static int SellPrice_E => 16;
            public static int SellPrice_F => 17;
            public static int SellPrice_G => 18;
            public static int SellPrice_H => 19;
            public static int SellPrice_I => 20;
            public static int SellPrice_J => 21;
            public static int SellPrice_K => 22;
            public static int SellPrice_L => 23;
            public static int SellPrice_M => 24;
            public static int SellPrice_N => 25;
            public static int SellPrice_O => 26;
            public static int SellPrice_P => 27;
            public static int SellPrice_Q => 28;
            public static int SellPrice_R => 29;
            public static int SellPrice_S => 30;
            public static int SellPrice_T => 31;
        }
        /// <summary>
        /// These names are paired with ValueId only by member name inside PriceTypeGet. A value
        /// changed here therefore changes the label that every mapped ProductPrice carries in
        /// PriceTypeShortName.
        /// </summary>
        public static class ValueName
        {
            public static string BuyerPrice => "Buy.";
            public static string BasePrice => "Bas";
            public static string SellPrice_A => "A";
            public static string SellPrice_B => "B";
            public static string SellPrice_C => "C";
            public static string SellPrice_D => "D";
            public static string SellPrice_indywidualna => "Ind.";

            public static string SellPrice_E => "E";
            public static string SellPrice_F => "F";
            public static string SellPrice_G => "G";
            public static string SellPrice_H => "H";
            public static string SellPrice_I => "I";
            public static string SellPrice_J => "J";
            public static string SellPrice_K => "K";
            public static string SellPrice_L => "L";
            public static string SellPrice_M => "M";
            public static string SellPrice_N => "N";
            public static string SellPrice_O => "O";
            public static string SellPrice_P => "P";
            public static string SellPrice_Q => "Q";
            public static string SellPrice_R => "R";
            public static string SellPrice_S => "S";
            public static string SellPrice_T => "T";
        }


    }
}
