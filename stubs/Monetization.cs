// Stand-in for the Unity Ads service: it prints what it was initialised with and each ad shown.
using System;

namespace UnityEngine.Monetization;

/// <summary>The ad service; a placement is ready once the service is initialised.</summary>
public static class Monetization
{
    public static bool initialised;

    public static void Initialize(string gameId, bool testMode)
    {
        initialised = true;
        Console.WriteLine($"Ads initialised for game {gameId}, test mode {testMode}");
    }

    public static bool IsReady(string placementId) => initialised;

    public static ShowAdPlacementContent GetPlacementContent(string placementId) => new ShowAdPlacementContent { placementId = placementId };
}

/// <summary>A video ad of one placement.</summary>
public class ShowAdPlacementContent
{
    internal string placementId;

    public void Show() => Console.WriteLine("Ad shown: " + placementId);
}
