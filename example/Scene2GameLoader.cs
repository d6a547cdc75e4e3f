using UnityEngine;
using UnityEngine.UI;
using Welrinor;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildGameLoader()
        {
        }
    }
}
