using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoaderBootsToTheHomeScreen()
        {
            Boot.Home();
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Boot.Find<HomeCanvas>().gameObject.activeInHierarchy);
            Assert.False(Boot.Find<WelrinorLoading>().content.activeSelf);
            Assert.DoesNotContain(Boot.Log, l => l.StartsWith("Exception"));
        }
    }
}
