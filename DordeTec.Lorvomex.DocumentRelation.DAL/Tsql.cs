/*
 * Gives named, nested access to T-SQL query texts stored as resources, grouped by the document
 * kind whose relations they retrieve. Each property reads its resource through
 * Properties.Resources on every access, using whatever culture Resources.Culture holds, and
 * nothing is stored in these classes.
 */
namespace DordeTec.Lorvomex.DocumentRelation.DAL
{
    /// <summary>
    /// Tsql itself has no members; its nested static classes hold every property.
    /// </summary>
    public class Tsql
    {
        public static class MVVM_View
        {
            public static class Relation
            {
                public static class Retrive_Relation_ZMO
                {

                    /// <summary>
                    /// Property names differ from resource names; for example, ForeignOrders_FV
                    /// reads ForeignOrder_FVS. A missing resource name makes
                    /// ResourceManager.GetString return null rather than throw.
                    /// </summary>
                    public static string tsql_ForeignOrders_FV
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_ForeignOrder_FVS;
                    }

                    public static string tsql_ForeignOrders_MG
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_ForeignOrder_MG;
                    }
                }

                public static class Retrive_Relation_FV
                {

                    /// <summary>
                    /// The sales texts read Sales_ZMO and Sales_MG, which the Source_* classes use
                    /// most often.
                    /// </summary>
                    public static string tsql_Sales_ZMO
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_Sales_ZMO;
                    }

                    public static string tsql_Sales_MG
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_Sales_MG;
                    }
                    //Purchase
                    public static string tsql_Purchase_MG
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_Purchase_MG;
                    }
                }

                public static class Retrive_Relation_FZ
                {

                    /// <summary>
                    /// Reads the same resource as Retrive_Relation_FV.tsql_Purchase_MG, so both
                    /// return identical text.
                    /// </summary>
                    public static string tsql_Purchase_MG
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_Purchase_MG;
                    }
                }
                public static class Retrive_Relation_MG
                {

                    /// <summary>
                    /// The four warehouse properties map short names to differently spelled
                    /// resources: FV reads FVS, ZO reads ZMO, FZ reads FVZ and ZW reads ZMW.
                    /// Renaming either side means updating this mapping.
                    /// </summary>
                    public static string tsql_WareHause_FV
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_WareHause_FVS;

                    }

                    public static string tsql_WareHause_ZO
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_WareHause_ZMO;

                    }

                    public static string tsql_WareHause_FZ
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_WareHause_FVZ;

                    }

                    public static string tsql_WareHause_ZW
                    {
                        get => Properties.Resources.TSQL_MVVM_Relation_WareHause_ZMW;

                    }
                }
            }
        }
    }
}
