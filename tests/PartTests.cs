/*
 * Exercises single parts directly rather than through commands: the player's moveTo limits, a
 * paused camera, room lookup by name, and sprite colour tweens stepped frame by frame.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;

public class PartTests : PlayTest
{
    [Fact]
    public void moveToStopsWhereTheFloorEnds()
    {
        startGame(1);
        CharacterController player = get<CharacterController>("Player");
        // A target beyond the floor's end is not reached. The player stays at the origin, and
        // toward x 9.9 it stops between 8.5 and 9.5.
        player.moveTo(new Vector3(0, 0, 15));
        run("wait 0.5");
        at("Player", 0, 0, 0);
        player.moveTo(new Vector3(9.9f, 0, 0));
        run("wait 1");
        Assert.InRange(player.transform.position.x, 8.5f, 9.5f);
    }

    [Fact]
    public void pausedCameraStaysPut()
    {
        startGame(1);
        get<CameraMovement>("Main Camera").SetPaused(true);
        run("tap 3 -4", "wait 2");
        // While paused, the camera keeps its start (0, 10, -6). After resuming it reaches the
        // player's offset within 0.1 s.
        at("Main Camera", 0, 10, -6);
        get<CameraMovement>("Main Camera").SetPaused(false);
        run("wait 0.1");
        at("Main Camera", 3, 10, -10);
    }

    [Fact]
    public void roomIndexOfAnUnknownRoomIsTheRoomCount()
    {
        Assert.Equal(1, GameModel.getInstance().getRoomIndex("Hallway"));
        Assert.Equal(4, GameModel.getInstance().getRoomIndex("Attic"));
    }

    [Fact]
    public void spriteTweensReachTheirColours()
    {
        SpriteRenderer sr = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        void after(int frames, string color)
        {
            for (int i = 0; i < frames; i++) Engine.Step(1f / 60);
            Assert.Equal(color, sr.color.ToString());
        }
        sr.DOColor(Color.red, 1);
        // Halfway, green and blue read 0.25 rather than 0.5, so progress is 0.75, as DOTween's
        // default OutQuad ease gives 1 - (1 - 0.5)².
        after(30, "RGBA(1.000, 0.250, 0.250, 1.000)");
        after(30, "RGBA(1.000, 0.000, 0.000, 1.000)");
        sr.DOFade(0, 1);
        after(60, "RGBA(1.000, 0.000, 0.000, 0.000)");
        sr.DOGradientColor(new Gradient { colorKeys = new[] { new GradientColorKey(Color.white, 0),
            new GradientColorKey(new Color(0, 0, 1), 0.25f), new GradientColorKey(new Color(0, 1, 0), 1) } }, 2);
        after(30, "RGBA(0.000, 0.000, 1.000, 1.000)");
        after(90, "RGBA(0.000, 1.000, 0.000, 1.000)");
        sr.color = Color.black;
        sr.DOBlendableColor(new Color(0.5f, 0, 0), 1);
        sr.DOBlendableColor(new Color(0, 0.5f, 0), 1);
        after(60, "RGBA(0.500, 0.500, 0.000, 1.000)");
    }
}
