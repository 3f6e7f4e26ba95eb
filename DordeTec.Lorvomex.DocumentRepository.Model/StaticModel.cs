/*
 * Fixed Guid constants for attachment content types and content formats, grouped in two static
 * classes.
 */
using System;

namespace DordeTec.Lorvomex.DocumentRepository.Model
{
    public static class AttachemntsContentTypeStatic
    {
        /// <summary>
        /// Each getter runs Guid.Parse on its literal at every access rather than storing it, so
        /// values compare equal across calls.
        /// </summary>
        public static Guid TradeDocument_XMLDetail
        {
            get => Guid.Parse("EE2A7A74-9362-4EDA-9217-34F8BC895DDF");
        }

        public static Guid TradeDocument_PDF_Visualisation
        {
            get => Guid.Parse("743FC3FA-8FE8-4678-852A-9DAC328F888A");
        }

        public static Guid TradeDocument_AccountingXMLDetails
        {
            get => Guid.Parse("44018198-F29B-4707-921C-67897A5D8BFD");
        }
    }

    public static class AttachemntsFormatTypeStatic
    {
        /// <summary>
        /// Both sets are plain Guid values, with no link in this code to the int ids on the model
        /// classes.
        /// </summary>
        public static Guid Format_XML
        {
            get => Guid.Parse("1F6F5005-FB45-4D18-A4A3-5737DD602D35");
        }
        public static Guid Format_PDF
        {
            get => Guid.Parse("6458AEDE-C633-4D24-A294-EE2FCE79B7B9");
        }
    }
}
