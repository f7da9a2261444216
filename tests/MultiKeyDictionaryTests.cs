/*
 * Checks that ContainsKey on both keys never adds an entry, while indexing a missing outer key
 * adds an empty inner dictionary, so reading "b" brings the count to 2.
 */
using Xunit;

namespace MathMVP.Tests
{
    public class MultiKeyDictionaryTests
    {
        [Fact]
        public void ReadingAMissingKeyAddsAnEmptyInnerDictionaryWhileCheckingBothKeysAddsNothing()
        {
            var map = new MultiKeyDictionary<string, int, string>();
            Assert.False(map.ContainsKey("a", 1));
            Assert.Empty(map);

            map["a"][1] = "one";
            Assert.True(map.ContainsKey("a", 1));
            Assert.False(map.ContainsKey("a", 2));
            Assert.Empty(map["b"]);
            Assert.Equal(2, map.Count);
        }
    }
}
