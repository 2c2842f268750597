/*
 * Evaluates a PDF type 4 function, whose body is a small PostScript calculator program held in the
 * stream object RemoveIcon. IncreaseDrive tokenizes the decoded stream once through ParseBlock
 * into a tree of Instruction objects, with nested blocks held as child lists. Calculate clips each
 * input to its Domain pair and pushes it onto an OperandStack, runs the tree with Execute, then
 * pops and clips outputs against Range. Operators are stored as indexes into the firstName table,
 * which parsing, execution and Describe all share, so its order must stay stable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.PdfFunctions
{
    /// <summary>
    /// Represents a PDF PostScript function that uses a PostScript language program to calculate the function's output values from an input values.
    /// </summary>
    public class PdfPostScriptFunction : PdfFunction
    {
        /// <summary>
        /// Parsed program, null until IncreaseDrive fills it. After that it is never rebuilt, so
        /// changing PostScript later does not change what Calculate runs.
        /// </summary>
        private List<Instruction> _instructions;

        /// <summary>
        /// Creates instance of PdfPostScriptFunction.
        /// </summary>
        /// <param name="handler">The handler that contains PostScript information.</param>
        internal PdfPostScriptFunction(PdfCosDictionary handler)
            : base(handler)
        {
            // Parses the existing stream right away, so a function read from a document can be
            // evaluated without a further call.
            IncreaseDrive();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfPostScriptFunction"/> class.
        /// </summary>
        public PdfPostScriptFunction()
            : base(new PdfCosStream())
        {
            // required by spec
            RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(4);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PdfPostScriptFunction"/> class.
        /// </summary>
        /// <param name="postScript">Byte arrays that contains PostScript language program.</param>
        public PdfPostScriptFunction(byte[] postScript)
            : this()
        {
            // The setter rejects null with ArgumentNullException. The bytes are only stored here
            // and are not parsed.
            PostScript = postScript;

            // required by spec
            RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(4);
        }

        #region class OperandStack

        /// <summary>
        /// Stack of doubles kept in two parallel lists: _values holds the numbers, and _types tags
        /// each entry 1 for a number or 0 for a boolean, matching the numbering of InstructionType.
        /// _count always equals the length of both lists. Underflow never throws: pops return 0 or
        /// false, and the other operations do nothing.
        /// </summary>
        private class OperandStack
        {
            internal OperandStack()
            {
                _values = new List<double>();
                _types = new List<byte>();
                _count = 0;
            }

            internal void Push(double value)
            {
                _values.Add(value);
                _types.Add(1);
                _count++;
            }

            internal void PushBoolean(bool value)
            {
                // Booleans are stored as 1 or 0, so arithmetic on them still yields a number.
                _values.Add(value ? 1 : 0);
                _types.Add(0);
                _count++;
            }

            internal double Pop()
            {
                if (_count > 0)
                {
                    double d = _values[_count - 1];
                    _values.RemoveAt(_count - 1);
                    _types.RemoveAt(_count - 1);
                    _count--;
                    return d;
                }
                // An empty stack yields 0 instead of an error, so a short program still produces
                // outputs that Calculate then clips.
                return 0;
            }

            internal void Duplicate()
            {
                if (_count > 0)
                {
                    _values.Add(_values[_count - 1]);
                    _types.Add(_types[_count - 1]);
                    _count++;
                }
            }

            internal void Exchange()
            {
                if (_count > 1)
                {
                    double d1 = _values[_count - 1];
                    double d2 = _values[_count - 2];
                    _values[_count - 1] = d2;
                    _values[_count - 2] = d1;
                    byte b1 = _types[_count - 1];
                    byte b2 = _types[_count - 2];
                    _types[_count - 1] = b2;
                    _types[_count - 2] = b1;
                }
            }

            /// <summary>
            /// Pushes a copy of the entry n places below the top, with n popped first. For a stack
            /// [a b c], 0 index pushes c and 2 index pushes a. An n outside 0..count-1 is consumed
            /// and nothing is pushed.
            /// </summary>
            internal void Index()
            {
                int n = (int)Pop();
                if (n < 0 || n >= _count)
                    return;
                _values.Add(_values[_count - n - 1]);
                _types.Add(_types[_count - n - 1]);
                _count++;
            }

            /// <summary>
            /// Duplicates the top n entries in their order. [a b c] with 2 copy becomes [a b c b
            /// c]. An n of 0 changes nothing, and an n larger than the stack is consumed and
            /// ignored.
            /// </summary>
            internal void Copy()
            {
                int n = (int)Pop();
                if (n < 0 || n > _count)
                    return;
                // c is fixed before the loop, so the entries appended in the loop are never copied
                // again.
                int c = _values.Count - n;
                for (int i = 0; i < n; i++)
                {
                    _values.Add(_values[c + i]);
                    _types.Add(_types[c + i]);
                    _count++;
                }
            }

            internal bool PopBoolean()
            {
                if (_count > 0)
                {
                    double d = _values[_count - 1];
                    _values.RemoveAt(_count - 1);
                    _types.RemoveAt(_count - 1);
                    _count--;
                    // Any positive value counts as true, so a number popped here is true only when
                    // it is greater than 0.
                    return d > 0;
                }
                return false;
            }

            /// <summary>
            /// Only the top entry is checked. Execute uses it to choose between logical and bitwise
            /// forms of and, or, xor and not.
            /// </summary>
            internal bool IsBooleanOnTop
            {
                get
                {
                    if (_count > 0)
                        return _types[_count - 1] == 0;
                    return false;
                }
            }

            /// <summary>
            /// Rotates the top m entries by n positions, clamping m to the stack size. A negative n
            /// becomes the equivalent positive shift modulo m. With m=3 and n=-1, -(-1 % 3) is 1,
            /// so n becomes 3-1 = 2.
            /// </summary>
            internal void Roll(int m, int n)
            {
                if (m > _values.Count)
                    m = _values.Count;
                if (m <= 0)
                    return;
                if (n >= 0)
                    n %= m;
                else
                {
                    n = -(n % m);
                    if (n != 0)
                        n = m - n;
                }

                // Each pass moves the top entry down to the bottom of the window and shifts the
                // others up by one. [a b c] with 3 1 roll gives [c a b], and two passes give [b c
                // a].
                for (int i = 0; i < n; i++)
                {
                    double d = _values[_count - 1];
                    byte b = _types[_count - 1];
                    for (int j = _count - 1; j > _count - m; j--)
                    {
                        _values[j] = _values[j - 1];
                        _types[j] = _types[j - 1];
                    }
                    _values[_count - m] = d;
                    _types[_count - m] = b;
                }
            }

            private List<double> _values;
            private List<byte> _types;
            private int _count;
        }

        #endregion

        #region class Instruction

        /// <summary>
        /// One parsed token: a number pushed as is, an operator whose Value is an index into
        /// firstName, or a block whose child list runs only when an if or ifelse uses it.
        /// </summary>
        private class Instruction
        {
            internal Instruction()
            {
            }

            internal Instruction(InstructionType type, double value)
            {
                this._type = type;
                // Only this constructor allocates the child list. An Instruction made with the
                // parameterless constructor keeps Block null, so it must not be given the Block
                // type.
                if (type == InstructionType.Block)
                    _block = new List<Instruction>();
                this._value = value;
            }

            internal InstructionType Type
            {
                get { return _type; }
                set { _type = value; }
            }

            internal double Value
            {
                get { return _value; }
                set { _value = value; }
            }

            internal List<Instruction> Block
            {
                get { return _block; }
            }

            /// <summary>
            /// Readable text for one instruction: the operator name, "n push" for a number, True or
            /// False for a boolean, or the size of a block.
            /// </summary>
            public virtual string Describe()
            {
                string b = "";

                switch (_type)
                {
                    case InstructionType.Operator:
                        b = PdfPostScriptFunction.firstName[(int)_value];
                        break;
                    case InstructionType.Number:
                        b = string.Format("{0} push", _value);
                        break;
                    case InstructionType.Boolean:
                        b = string.Format("{0}", !(_value == 0));
                        break;
                    case InstructionType.Block:
                        b = string.Format("Block: {0} calls", _block.Count);
                        break;
                    default:
                        b = string.Format("{0}:{1}", _type, _value);
                        break;
                }
                return b;
            }

            private InstructionType _type;
            private double _value;
            private List<Instruction> _block;
        }

        #endregion

        private enum InstructionType
        {
            Boolean = 0,
            Number = 1,
            Operator = 2,
            Block = 3
        }

        /// <summary>
        /// Operator names in a fixed order. Each Instruction stores the position of its name here,
        /// and Execute maps that position back to the name, so the two always use this same array.
        /// </summary>
        internal static string[] firstName = new string[]
        {
            "abs",
            "add",
            "and",
            "atan",
            "bitshift",
            "ceiling",
            "copy",
            "cos",
            "cvi",
            "cvr",
            "div",
            "dup",
            "eq",
            "exch",
            "exp",
            "false",
            "floor",
            "ge",
            "gt",
            "idiv",
            "index",
            "le",
            "ln",
            "log",
            "lt",
            "mod",
            "mul",
            "ne",
            "neg",
            "not",
            "or",
            "pop",
            "roll",
            "round",
            "sin",
            "sqrt",
            "sub",
            "true",
            "truncate",
            "xor",
            "if",
            "ifelse",
            "return"
        };

        /// <summary>
        /// Gets or sets array of bytes(ASCII characters) that contains PostScript language program.
        /// </summary>
        public byte[] PostScript
        {
            get
            {
                // Returns the raw stream bytes. IncreaseDrive instead parses DecodedStream, the
                // decoded form.
                return (RemoveIcon as PdfCosStream).Stream;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Stream", "Stream cannot be null.");
                }
                (RemoveIcon as PdfCosStream).Stream = value;
            }
        }

        /// <summary>
        /// Builds _instructions on the first call only. Each call after that does nothing.
        /// </summary>
        internal void IncreaseDrive()
        {
            if (_instructions == null)
            {
                _instructions = new List<Instruction>();
                // Shared token buffer that SplitPackage fills and that every nested ParseBlock
                // call reuses.
                byte[] keyword = new byte[64];
                SymbolInfo sd = new SymbolInfo((RemoveIcon as PdfCosStream).DecodedStream);
                ParseBlock(_instructions, sd, keyword);

                // A program written as a single outer block parses into one Block instruction. Its
                // children replace the list so Execute runs them directly, ending at the return
                // that closed the block.
                if (_instructions.Count == 1)
                {
                    if (_instructions[0].Type == InstructionType.Block)
                    {
                        _instructions = _instructions[0].Block;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates outputs.
        /// </summary>
        /// <param name="input">Input values.</param>
        /// <returns>Outputs.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override double[] Calculate(double[] input)
        {
            OperandStack os = new OperandStack();

            int m = DisposePane;
            int n = SearchBuilder;

            double[] outs = new double[n];
            double[] domain = Domain;
            double[] range = Range;

            for (int i = 0; i < m; i++)
            {
                // clip input values
                double d = input[i] > domain[2 * i + 1]
                    ? domain[2 * i + 1] : input[i] < domain[2 * i]
                        ? domain[2 * i] : input[i];
                os.Push(d);
            }

            Execute(_instructions, os);

            for (int i = n - 1; i >= 0; i--)
            {
                double d = os.Pop();
                outs[i] = d > range[2 * i + 1]
                    ? range[2 * i + 1] : d < range[2 * i]
                        ? range[2 * i] : d;
            }

            return outs;
        }

        /// <summary>
        /// Reads tokens into list until the input ends, an unhandled token kind appears, or the
        /// current block closes. It returns true only on a block close. Tokens already added stay
        /// in the list when parsing stops early.
        /// </summary>
        private bool ParseBlock(List<Instruction> list, SymbolInfo sd, byte[] keyword)
        {
            bool flag = true;
            int len = 0;
            MemoryHelper type = MemoryHelper.firstVersion;
            Instruction rk = null;

            while (flag)
            {
                len = sd.SplitPackage(keyword, out type);
                // A negative length means no more tokens, so parsing of this level stops.
                if (len < 0)
                {
                    flag = false;
                    break;
                }
                switch (type)
                {
                    case MemoryHelper.propStoreHeader:
                        flag = false;
                        break;
                    case MemoryHelper.handler:
                    // Both of these token kinds are turned into a number from the token text and
                    // stored as a Number instruction.
                    case MemoryHelper.syncObjectLength:
                        double d = EditorTable.BatchBuildConnection(keyword, 0, len);
                        rk = new Instruction(InstructionType.Number, d);
                        list.Add(rk);
                        break;
                    case MemoryHelper.nextTimer:
                        // recursive
                        rk = new Instruction(InstructionType.Block, 0);
                        list.Add(rk);
                        // Fills the new block's list from the same token source. The recursive
                        // call returns when its block closes, and this level then continues
                        // reading. Its return value is ignored.
                        ParseBlock(rk.Block, sd, keyword);
                        break;
                    case MemoryHelper.nodeDisposed:
                        rk = new Instruction();
                        rk.Type = InstructionType.Operator;
                        // Closing a block appends a return operator, which stops Execute at the
                        // end of that block's list.
                        rk.Value = Array.IndexOf(firstName, "return");
                        list.Add(rk);
                        return true;
                    case MemoryHelper.messageHeader:
                        string keystr = Mivoza.Pdf.NetStandard.StoreSettings.SaveStore.IncreasePath(keyword, 0, len);
                        // The name is looked up in firstName. An unknown name stops parsing, so
                        // the operators before it are kept.
                        int index = Array.IndexOf(firstName, keystr);
                        if (index < 0)
                        {
                            flag = false;
                        }
                        else
                        {
                            rk = new Instruction(InstructionType.Operator, index);
                            list.Add(rk);
                        }
                        break;
                    default:
                        flag = false;
                        break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Runs list in order on os. Numbers are pushed, and operators are looked up by name. Block
        /// and Boolean instructions are skipped when reached: a block runs only when a following if
        /// or ifelse looks back to it, and true or false reach the stack as operators. Binary
        /// operators pop the right operand first, so "7 2 sub" gives 5.
        /// </summary>
        private void Execute(List<Instruction> list, OperandStack os)
        {
            int i32 = 0;
            int i33 = 0;
            double d1 = 0;
            double d2 = 0;
            bool b1 = true;
            bool b2 = true;
            for (int i = 0; i < list.Count; i++)
            {
                InstructionType opt = list[i].Type;
                switch (opt)
                {
                    case InstructionType.Number:
                        os.Push(list[i].Value);
                        continue;
                    case InstructionType.Operator:
                        break;
                    default:
                        continue;
                }
                string name = firstName[(int)list[i].Value];
                switch (name)
                {
                    case "abs":
                        os.Push(Math.Abs(os.Pop()));
                        continue;
                    case "add":
                        d1 = os.Pop();
                        d2 = os.Pop();
                        os.Push(d1 + d2);
                        continue;
                    case "and":
                        // The type of the top entry chooses logical or bitwise behaviour. In the
                        // bitwise form both operands are truncated to int first.
                        if (os.IsBooleanOnTop)
                        {
                            b1 = os.PopBoolean();
                            b2 = os.PopBoolean();
                            os.PushBoolean(b1 && b2);
                        }
                        else
                        {
                            i32 = (int)os.Pop();
                            i33 = (int)os.Pop();
                            os.Push(i32 & i33);
                        }
                        continue;
                    // Pops the denominator, then the numerator, and returns the angle in degrees
                    // within [0, 360). 1 0 atan gives 90, and -1 0 atan gives -90 + 360 = 270.
                    case "atan":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        d1 = Math.Atan2(d1, d2) * 180 / Math.PI;
                        if (d1 < 0)
                            d1 += 360;
                        os.Push(d1);
                        continue;
                    // A positive shift moves left. A negative shift moves right through a uint
                    // cast, so zeros fill in from the left. 8 -1 bitshift gives 4, and 1 3
                    // bitshift gives 8.
                    case "bitshift":
                        i33 = (int)os.Pop();
                        i32 = (int)os.Pop();
                        if (i33 > 0)
                        {
                            os.Push(i32 << i33);
                        }
                        else if (i33 < 0)
                        {
                            os.Push((uint)i32 >> -i33);
                        }
                        else
                        {
                            os.Push(i32);
                        }
                        continue;
                    case "ceiling":
                        d1 = os.Pop();
                        os.Push(Math.Ceiling(d1));
                        continue;
                    case "copy":
                        os.Copy();
                        continue;
                    // sin and cos take their argument in degrees and convert it to radians for
                    // Math.
                    case "cos":
                        d1 = os.Pop();
                        os.Push(Math.Cos(d1 * Math.PI / 180));
                        continue;
                    // cvi and cvr pass the value through unchanged. The round trip retags a
                    // boolean on top as a number.
                    case "cvi":
                        os.Push(os.Pop());
                        continue;
                    case "cvr":
                        os.Push(os.Pop());
                        continue;
                    // Floating-point division: a zero divisor gives infinity or NaN and does not
                    // throw.
                    case "div":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.Push(d1 / d2);
                        continue;
                    case "dup":
                        os.Duplicate();
                        continue;
                    case "eq":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.PushBoolean(d1 == d2);
                        continue;
                    case "exch":
                        os.Exchange();
                        continue;
                    case "exp":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.Push(Math.Pow(d1, d2));
                        continue;
                    case "false":
                        os.PushBoolean(false);
                        continue;
                    case "floor":
                        d1 = os.Pop();
                        os.Push(Math.Floor(d1));
                        continue;
                    case "ge":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.PushBoolean(d1 >= d2);
                        continue;
                    case "gt":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.PushBoolean(d1 > d2);
                        continue;
                    // Both operands are truncated to int. A zero divisor throws
                    // DivideByZeroException, and so does a zero divisor in mod.
                    case "idiv":
                        i33 = (int)os.Pop();
                        i32 = (int)os.Pop();
                        os.Push(i32 / i33);
                        continue;
                    case "index":
                        os.Index();
                        continue;
                    case "le":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.PushBoolean(d1 <= d2);
                        continue;
                    case "ln":
                        d1 = os.Pop();
                        os.Push(Math.Log(d1));
                        continue;
                    case "log":
                        d1 = os.Pop();
                        os.Push(Math.Log10(d1));
                        continue;
                    case "lt":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.PushBoolean(d1 < d2);
                        continue;
                    // The sign of the C# % result follows the dividend, so -7 3 mod gives -1.
                    case "mod":
                        i33 = (int)os.Pop();
                        i32 = (int)os.Pop();
                        os.Push(i32 % i33);
                        continue;
                    case "mul":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.Push(d1 * d2);
                        continue;
                    case "ne":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.PushBoolean(d1 != d2);
                        continue;
                    case "neg":
                        d1 = os.Pop();
                        os.Push(-d1);
                        continue;
                    case "not":
                        if (os.IsBooleanOnTop)
                        {
                            b1 = os.PopBoolean();
                            os.PushBoolean(!b1);
                        }
                        else
                        {
                            i32 = (int)os.Pop();
                            os.Push(~i32);
                        }
                        continue;
                    case "or":
                        if (os.IsBooleanOnTop)
                        {
                            b1 = os.PopBoolean();
                            b2 = os.PopBoolean();
                            os.PushBoolean(b1 || b2);
                        }
                        else
                        {
                            i32 = (int)os.Pop();
                            i33 = (int)os.Pop();
                            os.Push(i32 | i33);
                        }
                        continue;
                    case "pop":
                        os.Pop();
                        continue;
                    case "roll":
                        i33 = (int)os.Pop();
                        i32 = (int)os.Pop();
                        os.Roll(i32, i33);
                        continue;
                    // Math.Round rounds halves to the even neighbour by default, so 2.5 round
                    // gives 2 and 3.5 round gives 4.
                    case "round":
                        d1 = os.Pop();
                        os.Push(Math.Round(d1));
                        continue;
                    case "sin":
                        d1 = os.Pop();
                        os.Push(Math.Sin(d1 * Math.PI / 180));
                        continue;
                    case "sqrt":
                        d1 = os.Pop();
                        os.Push(Math.Sqrt(d1));
                        continue;
                    case "sub":
                        d2 = os.Pop();
                        d1 = os.Pop();
                        os.Push(d1 - d2);
                        continue;
                    case "true":
                        os.PushBoolean(true);
                        continue;
                    // The int cast truncates toward zero, so -2.7 gives -2.
                    case "truncate":
                        d1 = os.Pop();
                        os.Push((int)d1);
                        continue;
                    case "xor":
                        if (os.IsBooleanOnTop)
                        {
                            b1 = os.PopBoolean();
                            b2 = os.PopBoolean();
                            os.PushBoolean(b1 ^ b2);
                        }
                        else
                        {
                            i32 = (int)os.Pop();
                            i33 = (int)os.Pop();
                            os.Push(i32 ^ i33);
                        }
                        continue;
                    // The boolean is popped even when no block precedes the if. The block is the
                    // instruction just before if, which was skipped when reached. It runs on the
                    // same stack and returns here when it ends.
                    case "if":
                        b1 = os.PopBoolean();
                        if (b1 && i >= 1 && list[i - 1].Type == InstructionType.Block)
                        {
                            Execute(list[i - 1].Block, os);
                        }
                        continue;
                    // The true branch is the block two places back and the false branch the block
                    // just before. If either place is not a block, the boolean is still consumed
                    // and nothing runs.
                    case "ifelse":
                        b1 = os.PopBoolean();
                        if (i < 2
                            || list[i - 2].Type != InstructionType.Block
                            || list[i - 1].Type != InstructionType.Block)
                        {
                            continue;
                        }
                        if (b1)
                        {
                            Execute(list[i - 2].Block, os);
                        }
                        else
                        {
                            Execute(list[i - 1].Block, os);
                        }
                        continue;
                    // Stops only the current list. A nested Execute call returns to the if or
                    // ifelse that started it, and that caller then continues with its next
                    // instruction.
                    case "return":
                    default:
                        return;
                }
            }
        }
    }
}
