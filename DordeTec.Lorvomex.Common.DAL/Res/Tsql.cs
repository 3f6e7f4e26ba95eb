/*
 * Exposes T-SQL text stored in the assembly resources as static properties, each read from the
 * generated Resources class on every access.
 */
namespace DordeTec.Lorvomex.Common.DAL.Res
{


    public static class TSQL
    {


        public static string DimDefinitionsAssign { get => Properties.Resources.DimDefinitionsAssign; }
        public static string SSCommon_STClasifications { get => Properties.Resources.SSCommon_STClasifications; }
        public static string SSCommon_STTAbleConfig { get => Properties.Resources.Sscommon_STTableConfig; }

    }
}
