/*
 * Computes Huffman code lengths and the total bit cost for either 16-bit neighbour differences or
 * raw bytes; it produces no encoded output. A table of 65536 leaves, one per possible symbol, is
 * reused across calls. Each Calculate clears the table, counts symbols, then builds the tree by
 * repeatedly merging the first two nodes of a frequency-ordered array. No tree is kept for walking
 * afterwards. Instead, each merge adds one bit to the code of every leaf beneath it, so when
 * merging ends every leaf holds its own code and length.
 */
using System.Linq;
using System.Text;

namespace Ixsalin.Core
{
    public class HuffmanCompression
    {
        /// <summary>
        /// Code holds the bits assigned so far; the lowest bit comes from the merge nearest the
        /// leaf, the highest from the merge nearest the root.
        /// </summary>
        public interface IHuffmanNode
        {
            int Value { get; }
            int Frequency { get; }
            int Code { get; }
            int CodeLength { get; }
            void IncreaseCode(bool isZero);
        }
        /// <summary>
        /// One symbol's count and growing code; codeMask marks the bit position the next
        /// IncreaseCode call will fill.
        /// </summary>
        class HuffmanLeaf : IHuffmanNode
        {
            int codeMask;
            public HuffmanLeaf(int value)
            {
                Value = value;
                Frequency = 0;
                Code = 0;
                CodeLength = 0;
                codeMask = 1;
            }
            public void Clear()
            {
                Frequency = 0;
                Code = 0;
                CodeLength = 0;
                codeMask = 1;
            }
            public void Increment()
            {
                Frequency++;
            }
            /// <summary>
            /// Each call adds one bit at the next higher position: 1 when isZero is false,
            /// otherwise the 0 already there. For example, calls with false, true, false give Code
            /// 5 (binary 101) and CodeLength 3.
            /// </summary>
            public void IncreaseCode(bool isZero)
            {
                if (!isZero)
                    Code |= codeMask;
                codeMask <<= 1;
                CodeLength++;
            }
            /// <summary>
            /// Prints the code from its lowest bit upward, i.e. leaf-to-root order. Code 6 with
            /// length 3 prints "011".
            /// </summary>
            public override string ToString()
            {
                int mask = 1;
                StringBuilder sb = new StringBuilder();
                for (int nLen = 0; nLen < CodeLength; nLen++)
                {
                    if ((Code & mask) == mask)
                        sb.Append('1');
                    else
                        sb.Append('0');
                    mask <<= 1;
                }
                return string.Format("{0} {1} {2} {3}", Value, Frequency, Code, sb.ToString());
            }
            /// <summary>
            /// Ties on frequency are broken by symbol value, which fixes the order of equal-count
            /// leaves. Every composite has value -1, so two composites with equal frequency compare
            /// equal.
            /// </summary>
            public static InEquality Compare(IHuffmanNode one, IHuffmanNode two)
            {
                InEquality ret = Equation.Compare(one.Frequency, two.Frequency);
                if (ret != InEquality.Equal)
                    return ret;

                return Equation.Compare(one.Value, two.Value);
            }
            public int Value { get; private set; }
            public int Frequency { get; private set; }
            public int Code { get; private set; }
            public int CodeLength { get; private set; }
        }
        /// <summary>
        /// Internal tree node joining two subtrees. Its Value, Code and CodeLength are -1
        /// placeholders; only Frequency, the sum of both children, affects ordering.
        /// </summary>
        public class HuffmanComposite : IHuffmanNode
        {
            IHuffmanNode one;
            IHuffmanNode two;
            public HuffmanComposite(IHuffmanNode one, IHuffmanNode two)
            {
                this.one = one;
                this.two = two;
                // Gives every leaf under the first child a 0 bit and every leaf under the second
                // child a 1 bit at each leaf's next position.
                one.IncreaseCode(true);
                two.IncreaseCode(false);
                Value = -1;
                Frequency = one.Frequency + two.Frequency;
                Code = -1;
                CodeLength = -1;
            }
            /// <summary>
            /// Passes the bit down to both children, so a bit added to a composite reaches every
            /// leaf it contains.
            /// </summary>
            public void IncreaseCode(bool isZero)
            {
                one.IncreaseCode(isZero);
                two.IncreaseCode(isZero);
            }
            public int Value { get; private set; }
            public int Frequency { get; private set; }
            public int Code { get; private set; }
            public int CodeLength { get; private set; }
        }
        HuffmanLeaf[] frequencies;
        public HuffmanCompression()
        {
            // One leaf per possible ushort value; byte input only ever counts into the first 256.
            frequencies = new HuffmanLeaf[65536];
            for (int index = 0; index < 65536; ++index)
                frequencies[index] = new HuffmanLeaf(index);
        }
        public unsafe void Calculate(IUShortPointer values, int nValues)
        {
            var pValues = values.Pointer;
            // frequencies should be initialised 
            // as this is called repeatedly, clear the results of the last one
            foreach (var f in frequencies) f.Clear();
            // find the frequency for each difference between neighbouring values.
            for (int index = 1; index < nValues; ++index)
            {
                // The cast wraps the difference modulo 65536, so a step from 5 down to 3 counts as
                // 65534 and every difference is a valid index. With fewer than two values nothing
                // is counted.
                var f = (ushort)(pValues[index] - pValues[index - 1]);
                frequencies[f].Increment();
            }
            CalculateHuffmanTree();
        }
        public unsafe void Calculate(IBytePointer values, int nValues)
        {
            var pValues = values.Pointer;
            // frequencies should be initialised 
            // as this is called repeatedly, clear the results of the last one
            foreach (var f in frequencies) f.Clear();
            // find the frequency for each value.
            for (int index = 0; index < nValues; ++index)
            {
                // Each byte is its own symbol, indexing leaves 0 to 255.
                frequencies[pValues[index]].Increment();
            }
            CalculateHuffmanTree();
        }
        /// <summary>
        /// Returns the total encoded size in bits. With no counted symbols the loop never runs and
        /// the cost is 0. A single distinct symbol stays a lone leaf with code length 0, so its
        /// cost is also 0.
        /// </summary>
        private uint CalculateHuffmanTree()
        {
            // sorted array of huffman leaf.
            OrderedArray<IHuffmanNode> items = new OrderedArray<IHuffmanNode>(HuffmanLeaf.Compare);
            // copy all leaf nodes that have something to items.
            foreach (var n in frequencies) if (n.Frequency != 0) items.Add(n);

            // create the tree.
            while (items.Count>1)
            {
                // The first two entries in the array's comparison order are removed and replaced
                // by their merged node. Each pass shrinks the array by one until only the root
                // remains.
                var one = items[0];
                var two = items[1];
                items.RemoveAt(0);
                items.RemoveAt(0);
                HuffmanComposite composite = new HuffmanComposite(one,two);
                items.Add(composite);
            }

            // work out the cost; 
            uint cost = 0;
            // Cost is the sum of count times code length over the counted symbols. For example,
            // counts A=1, B=1, C=2 merge A with B first, then that node with C. That gives lengths
            // 2, 2, 1 and a cost of 1·2 + 1·2 + 2·1 = 6.
            foreach (var n in frequencies) if (n.Frequency != 0) cost += (uint)(n.Frequency * n.CodeLength);

            return cost;
        }
    }
}
