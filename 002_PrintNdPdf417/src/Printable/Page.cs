/*
 * Holds one page of a document: its index, a validated numeric code, a parsed GUID, and the items
 * drawn on it in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrintNdPdf417.Printable
{
    class Page
    {
        private readonly List<Item> _items = new List<Item>();
        public Guid Guid { get; } = Guid.Empty;

        /// <summary>
        /// The code must equal its own zero-padded eight-digit form, so 00000042 passes and 42
        /// fails. The guid must parse as a Guid, or the constructor throws.
        /// </summary>
        public Page(uint index, string code, string guid, Document document)
        {
            Document = document;
            Index = index;
            if (code == null)
                throw new ArgumentNullException("code");
            if (!uint.TryParse(code, out var i))
                throw new ArgumentException("code");
            if (!i.ToString("D8").Equals(code, StringComparison.InvariantCulture))
                throw new ArgumentException("code");
            Code = code;
            if (guid == null)
                throw new ArgumentNullException("guid");
            if (!Guid.TryParse(guid, out var parsedGuid))
            {
                throw new ArgumentNullException("guid");
            }
            Guid = parsedGuid;
        }
        public Document Document { get; }
        public uint Index { get; }
        public string Code { get; }
        public IEnumerable<Item> Items => _items.AsEnumerable();
        public void Add(Item item) => _items.Add(item);
    }
}
