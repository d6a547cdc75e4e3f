using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildMenu()
        {
            new GameObject("HomeCanvas", typeof(CanvasGroup), typeof(HomeCanvas));
        }
    }
}
