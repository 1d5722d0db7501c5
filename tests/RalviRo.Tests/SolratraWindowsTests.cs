using System.Windows;
using Solratra;
using Xunit;

namespace RalviRo.Tests
{
    public class SolratraWindowsTests
    {
        [Fact]
        public void SizesFitAndLimitKeepingTheirAspect()
        {
            Assert.Equal(new Size(2048, 1024), CommonWpf.Fit(new Size(100, 50), new Size(2048, 2048)));
            Assert.Equal(new Size(1024, 512), CommonWpf.Limit(new Size(4000, 2000), new Size(1024, 1024)));
            Assert.Equal(new Size(100, 50), CommonWpf.Limit(new Size(100, 50), new Size(1024, 1024)));
            // 0.2 snaps up to 1, so a sub-pixel size keeps one pixel.
            Assert.Equal(new Size(3, 1), CommonWpf.SnapToPixels(new Size(2.6, 0.2)));
            // Rect.Empty has negative infinite extents, yet its area must be 0.
            Assert.Equal(0, CommonWpf.Area(Rect.Empty));
            // Zero width gives aspect 1, not a zero ratio.
            Assert.Equal(1, CommonWpf.Aspect(new Size(0, 10)));
        }
    }
}
