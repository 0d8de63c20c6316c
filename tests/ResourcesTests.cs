/*
 * Loads each default configuration list and checks that none is empty. It then checks that every
 * shovel with an in-app product id has an improvement whose iapId matches that id.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void ConfigListsLoadAndShovelProductsAreImprovements()
        {
            Assert.NotEmpty(Gameplay.loadDefault().points);
            var shovels = ShovelList.loadDefault().items;
            Assert.NotEmpty(shovels);
            var improvements = ImprovementList.loadDefault().items;
            Assert.NotEmpty(improvements);
            Assert.NotEmpty(DailyTaskList.loadDefault().items);
            // Shovels whose product id is null or empty are skipped, so they need no matching
            // improvement.
            foreach (var s in shovels.Where(s => !string.IsNullOrEmpty(s.iapProductId)))
                Assert.Contains(improvements, i => i.iapId == s.iapProductId);
        }
    }
}
