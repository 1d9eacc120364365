// The example of src/DG/Tweening/DOTweenModuleSprite.cs: a sprite's colour tweened, frames stepped through the engine stand-in.
using System;
using DG.Tweening;
using UnityEngine;

SpriteRenderer sr = new GameObject("Sprite").AddComponent<SpriteRenderer>();

// Starts the tweens, then runs their frames at 60 per second, printing the colour at the start,
// at 0.5 s, halfway and at the end.
void Play(string name, float duration, Action start)
{
    start();
    Console.WriteLine($"{name} 0.00s {sr.color}");
    int frames = (int)MathF.Round(duration * 60);
    for (int i = 1; i <= frames; i++)
    {
        Engine.Step(1f / 60);
        if (i == 30 || i == frames / 2 || i == frames) Console.WriteLine($"{name} {i / 60f:0.00}s {sr.color}");
    }
}

sr.color = Color.white;
Play("DOColor", 1, () => sr.DOColor(Color.red, 1));
Play("DOFade", 1, () => sr.DOFade(0, 1));

// White at once, to blue at 0.25 (reached at 0.5 s), to green at 1 (reached at 2 s).
Gradient gradient = new Gradient { colorKeys = new[] {
    new GradientColorKey(Color.white, 0), new GradientColorKey(new Color(0, 0, 1), 0.25f), new GradientColorKey(new Color(0, 1, 0), 1) } };
Play("DOGradientColor", 2, () => sr.DOGradientColor(gradient, 2));

// From black, two blendable tweens at once: their changes add up to (0.5, 0.5, 0).
sr.color = Color.black;
Play("DOBlendableColor x2", 1, () =>
{
    sr.DOBlendableColor(new Color(0.5f, 0, 0), 1);
    sr.DOBlendableColor(new Color(0, 0.5f, 0), 1);
});
