/*
 * Holds a System.Data.DataSet in one of three slots, chosen by the constructor, and exposes it
 * through OperationDataset, which reads and writes only the slot that matches RunType. The
 * parameterless constructor uses a static slot shared by every instance in that mode. Setting it
 * through one repository therefore changes what all the others see. OperationDatasetXML serializes
 * the current dataset to XML.
 */
using Connect.Adapter.ObjectPropertisAttributes;
using System.Data;
using System.Xml.Serialization;

namespace Connect.Adapter.InMemory.DataSet
{
    public class DataRepository
    {
        public enum Def_RunType
        {
            InObject = 0,
            InObjectStatic = 1,
            InRefObject = 2
        }

        /// <summary>
        /// Starts null and stays null until some InObjectStatic instance assigns OperationDataset.
        /// </summary>
        static System.Data.DataSet Static_Sys_DataSet { get; set; }
        System.Data.DataSet Sys_DataSet { get; set; }

        System.Data.DataSet Ref_DataSet { get; set; }

        public Def_RunType RunType { get; set; }

        public DataRepository()
        {
            RunType = Def_RunType.InObjectStatic;
        }

        /// <summary>
        /// Only the current reference is stored. Later reassigning the caller's variable is not
        /// seen here, though changes to that same DataSet object are.
        /// </summary>
        public DataRepository(ref System.Data.DataSet Ref_DataSet)
        {
            this.Ref_DataSet = Ref_DataSet;
            RunType = Def_RunType.InRefObject;
        }

        public DataRepository(System.Data.DataSet Sys_DataSet)
        {
            this.Sys_DataSet = Sys_DataSet;
            RunType = Def_RunType.InObject;
        }

        public System.Data.DataSet OperationDataset
        {
            get
            {
                // RunType is public, so changing it after construction switches slots. For
                // example, InObject changed to InObjectStatic returns the shared static dataset,
                // not the one passed in.
                if (RunType == Def_RunType.InObject)
                    return Sys_DataSet;
                else if (RunType == Def_RunType.InObjectStatic)
                    return Static_Sys_DataSet;
                else
                    return Ref_DataSet;
            }

            set
            {
                if (RunType == Def_RunType.InObject)
                    Sys_DataSet = value;
                else if (RunType == Def_RunType.InObjectStatic)
                    Static_Sys_DataSet = value;
                else
                    Ref_DataSet = value;
            }
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Throws NullReferenceException when the active slot is null, such as on a fresh
        /// parameterless instance.
        /// </summary>
        public string OperationDatasetXML()
        {
            return OperationDataset.GetXml();
        }

        #endregion
    }
}
