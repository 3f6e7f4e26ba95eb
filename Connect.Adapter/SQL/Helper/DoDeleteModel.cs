/*
 * Holds the key of a record to delete, in one of three forms (string, int or Guid), plus a message
 * and a success flag. In DoDeleteModel, setting KeyString, KeyInt or KeyGuid also records that
 * form in KeyType, and Key returns whichever value matches KeyType. DoDeleteModelCall has the same
 * fields with no such link, so its KeyType must be set by hand.
 */
using System;

namespace Connect.Adapter.SQL.Helper
{
    public class DoDeleteModel
    {
        public DoDeleteModel()
        {
            KeyType = DoDeleteModelKeyValue.None;
            // KeyString_ starts as "", so KeyString reads as an empty string rather than null
            // until it is set.
            KeyString_ = "";

        }


        public object Key
        {
            get
            {
                // The last typed setter called decides the result. For example, after KeyInt = 5
                // and then KeyGuid = g, Key returns g, even though KeyInt_ still holds 5. When
                // KeyType is None, Key returns "".
                if (KeyType == DoDeleteModelKeyValue.IsString) return KeyString;
                else if (KeyType == DoDeleteModelKeyValue.IsGuid) return KeyGuid;
                else if (KeyType == DoDeleteModelKeyValue.IsInt) return KeyInt;
                else return "";
            }


        }

        /// <summary>
        /// The setter is private, so only the three typed key setters can change the key form.
        /// </summary>
        public DoDeleteModelKeyValue KeyType { get; private set; }




        protected string KeyString_ { get; set; }
        protected int KeyInt_ { get; set; }

        protected Guid KeyGuid_ { get; set; }

        public string KeyString
        {
            get
            {
                return KeyString_;

            }

            set
            {
                KeyType = DoDeleteModelKeyValue.IsString;
                KeyString_ = value;

            }


        }
        public int KeyInt
        {
            get
            {
                return KeyInt_;

            }

            set
            {
                KeyType = DoDeleteModelKeyValue.IsInt;
                KeyInt_ = value;

            }


        }
        public Guid KeyGuid
        {
            get
            {
                return KeyGuid_;

            }

            set
            {
                KeyType = DoDeleteModelKeyValue.IsGuid;
                KeyGuid_ = value;

            }


        }

        public string Message { get; set; }




        public bool Succes { get; set; }



    }



    public class DoDeleteModelCall
    {
        public DoDeleteModelCall()
        {
            KeyString = "";
            Message = "";
            KeyGuid = Guid.Empty;
            // KeyType is set directly here, and none of the key setters change it, so callers must
            // keep it in step with the key field they fill.
            KeyType = DoDeleteModelKeyValue.None;

        }

        public DoDeleteModelKeyValue KeyType { get; set; }


        public string KeyString { get; set; }

        public int KeyInt { get; set; }

        public Guid KeyGuid { get; set; }

        public string Message { get; set; }




        public bool Succes { get; set; }

    }
}
