namespace DordeTec.Lorvomex.DocumentRelation.DAL.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DordeTec.Lorvomex.DocumentRelation.DAL.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string TSQL_MVVM_Relation_ForeignOrder_FVS {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_ForeignOrder_FVS", resourceCulture);
            }
        }
        internal static string TSQL_MVVM_Relation_ForeignOrder_MG {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_ForeignOrder_MG", resourceCulture);
            }
        }
        internal static string TSQL_MVVM_Relation_ForeignOrder_ZMO {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_ForeignOrder_ZMO", resourceCulture);
            }
        }
               internal static string TSQL_MVVM_Relation_Purchase_MG {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_Purchase_MG", resourceCulture);
            }
        }
        internal static string TSQL_MVVM_Relation_Sales {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_Sales", resourceCulture);
            }
        }
 
        internal static string TSQL_MVVM_Relation_Sales_Correction {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_Sales_Correction", resourceCulture);
            }
        }
   
        internal static string TSQL_MVVM_Relation_Sales_FVS {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_Sales_FVS", resourceCulture);
            }
        }
    
        internal static string TSQL_MVVM_Relation_Sales_MG {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_Sales_MG", resourceCulture);
            }
        }
   
        internal static string TSQL_MVVM_Relation_Sales_ZMO {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_Sales_ZMO", resourceCulture);
            }
        }
     
        internal static string TSQL_MVVM_Relation_WareHause_Correction {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_WareHause_Correction", resourceCulture);
            }
        }
 
        internal static string TSQL_MVVM_Relation_WareHause_FVS {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_WareHause_FVS", resourceCulture);
            }
        }
   
        internal static string TSQL_MVVM_Relation_WareHause_FVZ {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_WareHause_FVZ", resourceCulture);
            }
        }
   
        internal static string TSQL_MVVM_Relation_WareHause_MG {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_WareHause_MG", resourceCulture);
            }
        }
  
        internal static string TSQL_MVVM_Relation_WareHause_ZMO {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_WareHause_ZMO", resourceCulture);
            }
        }
      
        internal static string TSQL_MVVM_Relation_WareHause_ZMW {
            get {
                return ResourceManager.GetString("TSQL_MVVM_Relation_WareHause_ZMW", resourceCulture);
            }
        }
    }
}
