using UnityEngine;
using Xunit;

public class EffectsTests
{
    [Fact]
    public void APressedButtonPulses()
    {
        Host host = Fresh.Start();
        host.Do("wait 3");
        host.Do("click Welcome");
        Transform settings = host.scene.settings.transform.parent.Find("Settings");
        host.Do("click Settings");
        Assert.True(settings.localScale.x < 1);
        host.Do("wait 1");
        Assert.Equal(1, settings.localScale.x, 3);
    }

    [Fact]
    public void DigEffectsActAndGo()
    {
        Host host = RoundTests.Playing(prepare: () => StateHolder.setShovelSelected(ShovelList.loadDefault().getById("gold"), true));
        GameController game = host.scene.game;
        Transform blockFx = game.shovelController.blockFX;
        Transform hitFx = game.shovelController.hitFX;
        game.alwaysHit = true;
        host.Do("tap");
        host.Do("wait 0.5");
        Assert.Equal(1, game.blockNumber);
        // The hit effect shows and hides after its animation; the block effect moved on to the
        // next block; the dug block burst into stones that go after a second.
        Assert.True(hitFx.gameObject.activeSelf);
        Assert.Equal(2, blockFx.parent.parent.GetComponent<DiggedBlockController>().index);
        Assert.NotEmpty(Object.FindObjectsOfType<DestructionFX>());
        host.Do("wait 1.2");
        Assert.False(hitFx.gameObject.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<DestructionFX>());

        // No decal stays on the blocks' column, and none gets past the background destroyer.
        for (int i = 0; i < 8; i++)
        {
            host.Do("tap");
            host.Do("wait 1");
        }
        foreach (DecalController decal in Object.FindObjectsOfType<DecalController>())
        {
            Assert.True(Mathf.Abs(decal.transform.position.x) > 0.8f);
            Assert.True(decal.transform.position.y < 9);
        }
    }
}
