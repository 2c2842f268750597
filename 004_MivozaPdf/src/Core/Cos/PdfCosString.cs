/*
 * Holds a PDF string object either as text or as raw bytes and writes it as a parenthesized
 * literal string. Text set through Value drops any stored bytes, while bytes given to the internal
 * constructor or to BinaryValue take precedence over the text when Save runs. Save runs the chosen
 * bytes through saveContext.SplitPackage.UpdateCondition with the object number, and AddControl
 * then escapes them and writes them to saveContext.SelectReference. Equality checks and copies
 * look only at the text.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// Represents the pdf specification cos string.
    /// </summary>
    public class PdfCosString : PdfCosObject
    {
        /// <summary>
        /// Text form of the string; it stays null when the instance was built from bytes.
        /// </summary>
        private string m_Value;
        /// <summary>
        /// Raw bytes; when non-null, these are what Save writes instead of the text.
        /// </summary>
        private byte[] m_BinaryValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCosString"/> class.
        /// </summary>
        public PdfCosString()
        {
            _type = PdfCosObjectType.String;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfCosString"/> class with the specified string value.
        /// </summary>
        /// <param name="value">The string value.</param>
        public PdfCosString(string value) : this()
        {
            m_Value = value;
        }

        internal PdfCosString(byte[] binaryValue) : this()
        {
            m_BinaryValue = binaryValue;
        }

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        /// <value>The string value.</value>
        public string Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                // Clearing the bytes makes the new text the content that Save writes; without
                // this, older binary content would still be written.
                m_BinaryValue = null;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte[] BinaryValue
        {
            get
            {
                return m_BinaryValue;
            }
            // Unlike the Value setter, this leaves the text untouched, so Value and BinaryValue
            // can hold different content afterwards.
            internal set
            {
                m_BinaryValue = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return m_Value;
        }

        internal override void Save(MenuContext saveContext, long objectNumber)
        {
            // The text is converted first and is replaced if raw bytes are present, so set bytes
            // always win over the text.
            byte[] value = EditorTable.GenerateEmulator(m_Value);
            if (m_BinaryValue != null)
            {
                value = m_BinaryValue;
            }

            // A null result skips UpdateCondition, and AddControl then writes just "()".
            if (value != null)
            {
                // The object number is narrowed to int and passed together with 0.
                value = saveContext.SplitPackage.UpdateCondition(value, (int) objectNumber, 0);
            }

            AddControl(saveContext.SelectReference, value);
        }

        /// <summary>
        /// Writes data in literal string syntax inside parentheses. Line feed, carriage return,
        /// tab, backspace and form feed become \n, \r, \t, \b and \f, and a backslash or either
        /// parenthesis gets a backslash in front. Every other byte is copied unchanged. For
        /// example, the bytes of a(b followed by a line feed come out as (a\(b\n).
        /// </summary>
        internal void AddControl(Stream stream, byte[] data)
        {
            stream.WriteByte((byte) '(');
            if (data != null)
            {
                for (var i = 0; i < data.Length; i++)
                {
                    if (data[i] == 10)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) 'n');
                        continue;
                    }

                    if (data[i] == 13)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) 'r');
                        continue;
                    }

                    if (data[i] == 9)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) 't');
                        continue;
                    }

                    if (data[i] == 8)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) 'b');
                        continue;
                    }

                    if (data[i] == 12)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) 'f');
                        continue;
                    }

                    if (data[i] == 92)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) '\\');
                        continue;
                    }

                    if (data[i] == 40)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) '(');
                        continue;
                    }

                    if (data[i] == 41)
                    {
                        stream.WriteByte((byte) '\\');
                        stream.WriteByte((byte) ')');
                        continue;
                    }

                    stream.WriteByte(data[i]);
                }
            }

            stream.WriteByte((byte) ')');
        }

        /// <summary>
        /// Determines whether objects are of same value.
        /// </summary>
        /// <param name="objectToMatch">The object to match.</param>
        /// <returns>
        /// <c>true</c> if both objects are of same value; otherwise, <c>false</c>.
        /// </returns>
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            var secondCosString = objectToMatch as PdfCosString;

            if (secondCosString == null)
            {
                return false;
            }

            // Only the text is compared, so two instances that differ only in their binary content
            // count as a match.
            return secondCosString.Value == Value;
        }

        internal override PdfCosObject ChangeMenu()
        {
            // The copy receives only the text; binary content is not carried over.
            return new PdfCosString(m_Value);
        }
    }
}
