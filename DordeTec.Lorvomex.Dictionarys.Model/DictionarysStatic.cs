/*
 * Exposes a fixed Guid as Towary, parsed again from text on each read.
 */
using System;

namespace DordeTec.Lorvomex.Dictionarys.Model
{
    public static class DictionarysStatic
    {

        public static Guid Towary { get => Guid.Parse("E9BD9EFF-1D12-46A5-94AE-56A4805AF519"); }
    }
}
