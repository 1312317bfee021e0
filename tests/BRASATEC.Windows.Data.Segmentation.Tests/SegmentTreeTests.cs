/*
 * Checks the tri-state logic of SegmentsViewModel. A parent's IsChecked is null when only some
 * children are checked and true when all are. Setting the parent pushes its value to every child,
 * and changes raise IsDirtyChanged. Clone yields an independent tree that keeps each child's
 * state.
 */
using System.Linq;
using Xunit;

namespace BRASATEC.Windows.Data.Segmentation.Tests
{
    public class SegmentTreeTests
    {
        [Fact]
        public void SegmentNodeIsTriState()
        {
            var region = new SegmentsViewModel(null) { Name = "Region" };
            foreach (var name in new[] { "North", "South", "West" })
                region.SubCategories.Add(new SegmentsViewModel(region) { Name = name });
            int dirty = 0;
            region.IsDirtyChanged += (s, e) => dirty++;

            region.SubCategories[0].IsChecked = true;
            Assert.Null(region.IsChecked);
            region.SubCategories[1].IsChecked = true;
            region.SubCategories[2].IsChecked = true;
            Assert.True(region.IsChecked);
            Assert.True(dirty > 0);

            region.IsChecked = false;
            Assert.All(region.SubCategories, c => Assert.False(c.IsChecked));

            // Edits to the clone must not reach the original, as the next two assertions check.
            var copy = region.Clone();
            copy.SubCategories[1].IsChecked = true;
            Assert.Null(copy.IsChecked);
            Assert.False(region.SubCategories[1].IsChecked);

            region.SubCategories[2].IsChecked = true; // mixed: the clone keeps each state
            var mixed = region.Clone();
            Assert.Null(mixed.IsChecked);
            Assert.Equal(new bool?[] { false, false, true }, mixed.SubCategories.Select(c => c.IsChecked));
        }
    }
}
