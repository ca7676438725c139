// Stand-in for the Diff library that src/DocumentParagraph.cs calls (Diff.Diff.DiffInt), which no
// registry serves. It hands the work on to the served package DiffPlex, whose diff blocks carry the
// same four numbers as Item.
using System;
using System.Collections.Generic;
using System.Linq;
using DiffPlex;

namespace Diff
{
    public class Diff
    {
        public struct Item
        {
            public int StartA;
            public int StartB;
            public int deletedA;
            public int insertedB;
        }

        /// <summary>
        /// DiffPlex compares strings cut into pieces, so each number becomes one piece.
        /// </summary>
        private class NumberChunker : IChunker
        {
            public IReadOnlyList<string> Chunk(string text)
            {
                return text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public static Item[] DiffInt(int[] arrayA, int[] arrayB)
        {
            var result = Differ.Instance.CreateDiffs(string.Join(",", arrayA), string.Join(",", arrayB), false, false, new NumberChunker());
            return result.DiffBlocks.Select(block => new Item
            {
                StartA = block.DeleteStartA,
                StartB = block.InsertStartB,
                deletedA = block.DeleteCountA,
                insertedB = block.InsertCountB
            }).ToArray();
        }
    }
}
