/*
 * Holds one schema entry: the column, row and group bytes from a schema line's hex header, plus
 * the tag text after it. The constructor assigns every field through its property. Row reports the
 * Retain byte, which CardSchema uses to decide which items share a rendered line.
 */
using System;

namespace OBMETRO.BRARIVEL.API.Data
{
    partial class CardSchemaItem
    {
        private byte column=0;
        private byte retain=0;
        private byte group=0;
        private string tags=string.Empty;

        public CardSchemaItem(byte column, byte retain, byte group, string tags)
        {
            this.Column = column;
            this.Retain = retain;
            this.Group = group;
            this.Tags = tags;
        }

        public byte Group
        {
            set
            {
                group = value;
            }
            get
            {
                return group;
            }
        }

        public byte Column
        {
            set
            {
                column = value;
            }
            get
            {
                return column;
            }
        }

        public byte Retain
        {
            set
            {
                retain = value;
            }
            get
            {
                return retain;
            }
        }

        public string Tags
        {
            set
            {
                tags = value;
            }
            get
            {
                return tags;
            }
        }

        /// <summary>
        /// Row and Retain are one value, so changing Retain moves the item to another line.
        /// </summary>
        public int Row
        {
            get
            {
                return Retain;
            }
        }
    }
}
