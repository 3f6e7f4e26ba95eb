/*
 * Defines product assembly shapes in two forms: flat records that link an assembly or a component
 * line to products by integer ids, and compose types that nest ShortProduct objects and lists so
 * that a product, its assemblies and each assembly's components travel as one tree.
 */
using System;
using System.Collections.Generic;

namespace DordeTec.Lorvomex.Products.Model
{
    public class ProductAssembly
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public string AssemblyCode { get; set; }
        public string AssemblyName { get; set; }
        public int ProductId { get; set; }
     }
    public class ProductAssemblyComponents
    {
        public int Id { get; set; }
        public int ProductAssemblyId { get; set; }
        public int ProductId { get; set; }
        public string ProductCode { get; set; }
        public string PRoductName { get; set; }
        /// <summary>
        /// Quantity is a decimal, so component amounts keep exact fractional values.
        /// </summary>
        public Decimal Quantity { get; set; }
    }


    public class ProductAssemblyComponentsCompose
    {
        public int Id { get; set; }
        public ShortProduct Product { get; set; }
        public Decimal Quantity { get; set; }
    }

    public class ProductAssemblyCompose
    {
        public int Id { get; set; }
        public bool IsActive { get; set; }
        public string AssemblyCode { get; set; }
        public string AssemblyName { get; set; }
        /// <summary>
        /// No constructor initialises this list or AssemblyList below, so both are null until
        /// assigned.
        /// </summary>
        public List<ProductAssemblyComponentsCompose> ComponentsDetails { get; set; }
    }

    public class ProductAssemblyListCompose
    {
        public ShortProduct Product { get; set; }
        public List<ProductAssemblyCompose> AssemblyList { get; set; }
    }
}
