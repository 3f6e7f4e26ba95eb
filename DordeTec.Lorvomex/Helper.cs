/*
 * Wraps a shared, name-keyed SQL connection repository so that callers register, look up and
 * remove connections through static calls under this application's tag. Register and Remove change
 * that shared repository, which later Get calls read. Each lookup returns a ContextApp that holds
 * the element the repository returned and exposes its context name, application name and
 * connection through getter-only properties.
 */
namespace DordeTec.Lorvomex
{
    public class Helper
    {
        public static class ContextRepository
        {
            public static void Register(string Name, System.Data.SqlClient.SqlConnection connection)
            {
                // Every entry registered through this helper is tagged with the application name
                // "DordeTec.Lorvomex", so Application on a lookup reflects that tag.
                Connect.Adapter.SQL.GlobalSettings.ConnectionRepository.Register(Name, "DordeTec.Lorvomex", connection);
            }
            /// <summary>
            /// Each call builds a new ContextApp around the element returned for Name, so two
            /// lookups give separate wrapper objects.
            /// </summary>
            public static ContextApp Get(string Name)
            {
                return new ContextApp(Connect.Adapter.SQL.GlobalSettings.ConnectionRepository.Get(Name));
            }
            public static ContextApp Get()
            {
                // Same as calling Get with the name "Default", so it finds only a connection
                // registered under exactly that name.
                return new ContextApp(Connect.Adapter.SQL.GlobalSettings.ConnectionRepository.Get("Default"));
            }
            public static void Remove(string Name)
            {
                Connect.Adapter.SQL.GlobalSettings.ConnectionRepository.RegisterRemove(Name);
            }
        }
        public class ContextApp
        {
            public ContextApp(Connect.Adapter.SQL.GlobalSettings.ConnectionRepository.ConElement conElement)
            {
                this.conElement = conElement;
            }
            /// <summary>
            /// Every property below reads through this element on each access instead of copying
            /// its values at construction.
            /// </summary>
            private Connect.Adapter.SQL.GlobalSettings.ConnectionRepository.ConElement conElement { get; set; }
            public string Name
            {
                get
                {
                    return conElement.ContextName;
                }
            }
            public string Application
            {
                get
                {
                    return conElement.ApplicationName;
                }
            }
            public System.Data.SqlClient.SqlConnection SqlConnection
            {
                get
                {
                    return conElement.SqlConnection;
                }
            }
            public string StringConnection
            {
                get
                {
                    return conElement.SqlConnection.ConnectionString;
                }
            }
            public bool IsNull
            {
                get
                {
                    // Checks only the element's SqlConnection, returning true when it is null and
                    // false otherwise.
                    return conElement.SqlConnection != null? false : true;
                }
            }

        }
    }
}
