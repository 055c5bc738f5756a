using M_Defines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ManagerTests : GameTest
    {
        class Probe : MonoSingleton<Probe> { }

        [Fact]
        public void ManagersAreOneLiveObjectUntilDestroyed()
        {
            Probe first = Probe.Instance;
            Assert.Same(first, Probe.Instance);
            Object.Destroy(first.gameObject);
            Engine.Step();
            Assert.NotSame(first, Probe.Instance);
        }
    }
}
