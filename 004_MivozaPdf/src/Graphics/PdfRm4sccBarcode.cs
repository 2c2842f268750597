/*
 * Defines the RM4SCC postal code. Initialize installs '(' and ')' as the start and stop symbols,
 * allows 36 characters, gives each a four-element pattern, and builds a 6×6 table of check
 * symbols. GetCheckSumSymbols sums the high and low bytes of the data characters' check values
 * separately. It then uses each sum modulo 6 as the row and column into that table. Subclasses in
 * this document inherit this setup through base.Initialize.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfRm4sccBarcode : PdfPostalBarcode
    {
        /// <summary>
        /// Indexed as [high-byte sum % 6][low-byte sum % 6]. Each of the 36 allowed characters
        /// appears exactly once.
        /// </summary>
        char[][] checkSymbolTable;
        public PdfRm4sccBarcode()
        {
        }
        public PdfRm4sccBarcode(string data) : base(data)
        {
        }
        protected override void Initialize()
        {
            base.Initialize();
            this.startSymbol = '(';
            this.stopSymbol = ')';
            this.enableCheckSum = true;
            this.allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // Row r holds the characters whose check value has high byte r, and column c the
            // characters whose low byte is c.
            this.checkSymbolTable = new char[6][];
            this.checkSymbolTable[0] = new char[] { 'Z', 'U', 'V', 'W', 'X', 'Y' };
            this.checkSymbolTable[1] = new char[] { '5', '0', '1', '2', '3', '4' };
            this.checkSymbolTable[2] = new char[] { 'B', '6', '7', '8', '9', 'A' };
            this.checkSymbolTable[3] = new char[] { 'H', 'C', 'D', 'E', 'F', 'G' };
            this.checkSymbolTable[4] = new char[] { 'N', 'I', 'J', 'K', 'L', 'M' };
            this.checkSymbolTable[5] = new char[] { 'T', 'O', 'P', 'Q', 'R', 'S' };
            // Each check value packs a row in its high byte and a column in its low byte. Each
            // character's pair points at its own cell: '0' is 257 = 1*256 + 1, and
            // checkSymbolTable[1][1] is '0'; 'Z' is 0 and sits at [0][0].
            this.symbolDescriptors['0'] = new UnitBarSymbolDescriptor('0', 257, new byte[] { 0, 0, 2, 2 });
            this.symbolDescriptors['1'] = new UnitBarSymbolDescriptor('1', 258, new byte[] { 0, 6, 3, 2 });
            this.symbolDescriptors['2'] = new UnitBarSymbolDescriptor('2', 259, new byte[] { 0, 6, 2, 3 });
            this.symbolDescriptors['3'] = new UnitBarSymbolDescriptor('3', 260, new byte[] { 6, 0, 3, 2 });
            this.symbolDescriptors['4'] = new UnitBarSymbolDescriptor('4', 261, new byte[] { 6, 0, 2, 3 });
            this.symbolDescriptors['5'] = new UnitBarSymbolDescriptor('5', 256, new byte[] { 6, 6, 3, 3 });
            this.symbolDescriptors['6'] = new UnitBarSymbolDescriptor('6', 513, new byte[] { 0, 3, 6, 2 });
            this.symbolDescriptors['7'] = new UnitBarSymbolDescriptor('7', 514, new byte[] { 0, 2, 0, 2 });
            this.symbolDescriptors['8'] = new UnitBarSymbolDescriptor('8', 515, new byte[] { 0, 2, 6, 3 });
            this.symbolDescriptors['9'] = new UnitBarSymbolDescriptor('9', 516, new byte[] { 6, 3, 0, 2 });
            this.symbolDescriptors['A'] = new UnitBarSymbolDescriptor('A', 517, new byte[] { 6, 3, 6, 3 });
            this.symbolDescriptors['B'] = new UnitBarSymbolDescriptor('B', 512, new byte[] { 6, 2, 0, 3 });
            this.symbolDescriptors['C'] = new UnitBarSymbolDescriptor('C', 769, new byte[] { 0, 3, 2, 6 });
            this.symbolDescriptors['D'] = new UnitBarSymbolDescriptor('D', 770, new byte[] { 0, 2, 3, 6 });
            this.symbolDescriptors['E'] = new UnitBarSymbolDescriptor('E', 771, new byte[] { 0, 2, 2, 0 });
            this.symbolDescriptors['F'] = new UnitBarSymbolDescriptor('F', 772, new byte[] { 6, 3, 3, 6 });
            this.symbolDescriptors['G'] = new UnitBarSymbolDescriptor('G', 773, new byte[] { 6, 3, 2, 0 });
            this.symbolDescriptors['H'] = new UnitBarSymbolDescriptor('H', 768, new byte[] { 6, 2, 3, 0 });
            this.symbolDescriptors['I'] = new UnitBarSymbolDescriptor('I', 1025, new byte[] { 3, 0, 6, 2 });
            this.symbolDescriptors['J'] = new UnitBarSymbolDescriptor('J', 1026, new byte[] { 3, 6, 0, 2 });
            this.symbolDescriptors['K'] = new UnitBarSymbolDescriptor('K', 1027, new byte[] { 3, 6, 6, 3 });
            this.symbolDescriptors['L'] = new UnitBarSymbolDescriptor('L', 1028, new byte[] { 2, 0, 0, 2 });
            this.symbolDescriptors['M'] = new UnitBarSymbolDescriptor('M', 1029, new byte[] { 2, 0, 6, 3 });
            this.symbolDescriptors['N'] = new UnitBarSymbolDescriptor('N', 1024, new byte[] { 2, 6, 0, 3 });
            this.symbolDescriptors['O'] = new UnitBarSymbolDescriptor('O', 1281, new byte[] { 3, 0, 2, 6 });
            this.symbolDescriptors['P'] = new UnitBarSymbolDescriptor('P', 1282, new byte[] { 3, 6, 3, 6 });
            this.symbolDescriptors['Q'] = new UnitBarSymbolDescriptor('Q', 1283, new byte[] { 3, 6, 2, 0 });
            this.symbolDescriptors['R'] = new UnitBarSymbolDescriptor('R', 1284, new byte[] { 2, 0, 3, 6 });
            this.symbolDescriptors['S'] = new UnitBarSymbolDescriptor('S', 1285, new byte[] { 2, 0, 2, 0 });
            this.symbolDescriptors['T'] = new UnitBarSymbolDescriptor('T', 1280, new byte[] { 2, 6, 3, 0 });
            this.symbolDescriptors['U'] = new UnitBarSymbolDescriptor('U', 1, new byte[] { 3, 3, 6, 6 });
            this.symbolDescriptors['V'] = new UnitBarSymbolDescriptor('V', 2, new byte[] { 3, 2, 0, 6 });
            this.symbolDescriptors['W'] = new UnitBarSymbolDescriptor('W', 3, new byte[] { 3, 2, 6, 0 });
            this.symbolDescriptors['X'] = new UnitBarSymbolDescriptor('X', 4, new byte[] { 2, 3, 0, 6 });
            this.symbolDescriptors['Y'] = new UnitBarSymbolDescriptor('Y', 5, new byte[] { 2, 3, 6, 0 });
            this.symbolDescriptors['Z'] = new UnitBarSymbolDescriptor('Z', 0, new byte[] { 2, 2, 0, 0 });
            // Start and stop carry check value 0, but they never enter the sum, because the check
            // loop reads only data.
            this.symbolDescriptors['('] = new UnitBarSymbolDescriptor('(', 0, new byte[] { 3 });
            this.symbolDescriptors[')'] = new UnitBarSymbolDescriptor(')', 0, new byte[] { 2 });
        }
        internal protected override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] result = new char[1];
                int sum = 0;
                int multySum = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    // The cast requires each data character's descriptor to be a
                    // UnitBarSymbolDescriptor, which holds for every entry Initialize adds.
                    UnitBarSymbolDescriptor table = (UnitBarSymbolDescriptor)this.symbolDescriptors[data[i]];
                    // Sums rows and columns separately. For data "A1", 'A' (517) adds 2 and 5 and
                    // '1' (258) adds 1 and 2, so the sums are 3 and 7.
                    sum += table.CheckValue >> 8;
                    multySum += table.CheckValue & 255;
                }
                // Reducing modulo 6 keeps both sums inside the table. Continuing the example, 3
                // and 7 % 6 = 1 select checkSymbolTable[3][1], which is 'C'. Because of the
                // self-indexing above, a single-character input gets itself as the check symbol.
                sum %= 6;
                multySum %= 6;
                result[0] = this.checkSymbolTable[sum][multySum];
                return result;
            }
            // Returns null when enableCheckSum is false.
            return null;
        }
    }
}
