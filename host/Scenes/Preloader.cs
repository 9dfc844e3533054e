/*
 * Builds the loading screen: a "Preloader" object with a preloader component whose loading label
 * reads "Loading..." and whose percentage text starts empty.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The loading screen between scenes.
    /// </summary>
    public static class Preloader
    {
        public static void Build()
        {
            preloader loader = Scenes.Add<preloader>("Preloader");
            loader.LoadingText = Scenes.Text("LoadingText", "Loading...", loader.transform);
            loader.PercentageText = Scenes.Text("PercentageText", "", loader.transform);
        }
    }
}
