/*
 * Checks which app and ad IDs an Advert ends up with when requests go to a local stub server. The
 * cases are a known game name, no name or an empty one, and names that should end on the default
 * IDs. Each test polls until its adverts report server IDs or the wait runs out, so the fallback
 * test waits the full five seconds when it passes.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Threading.Tasks;
using PriteVo;
using Xunit;

// Starts stubs/adserver.py once for the run and sends every WebClient through it as a proxy.
public class AdServer : IDisposable
{
    private readonly Process server = Process.Start(new ProcessStartInfo("python3",
        AppContext.BaseDirectory + "../../../../stubs/adserver.py 8902") { RedirectStandardOutput = true });

    public AdServer()
    {
        // Reads one line of the stub's output before any test runs, so the tests start only after
        // the stub has written it.
        server.StandardOutput.ReadLine();
        // Uses the same port that is passed to the stub on its command line.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:8902");
    }

    public void Dispose() => server.Kill();
}

public class AdvertTests : IClassFixture<AdServer>
{
    private const string DefaultApp = "00000000-0000-0000-0000-000000000000";

    // Waits until every advert has its IDs from the server, five seconds at most.
    private static async Task Wait(params Advert[] adverts)
    {
        for (int i = 0; i < 50 && !Array.TrueForAll(adverts, ad => ad.AdFromServer); i++) await Task.Delay(100);
    }

    [Fact]
    public async Task GivesTheServersIdsForTheGame()
    {
        var ad = new Advert("Racer");
        await Wait(ad);
        Assert.Equal(("3b9e7d21-5c4a-4f8e-b6d2-91a0c3e5f7b8", "20002", true), (ad.AppID, ad.AdID, ad.AdFromServer));
    }

    [Fact]
    public async Task AsksForOtherWithoutAName()
    {
        var unnamed = new Advert();
        // An empty name is expected to give the same IDs as no name at all.
        var empty = new Advert("");
        await Wait(unnamed, empty);
        foreach (var ad in new[] { unnamed, empty })
            Assert.Equal(("0f5c2a9e-1b7d-4c1e-9a3f-2d8e5b7c4a10", "10001"), (ad.AppID, ad.AdID));
    }

    [Fact]
    public async Task FallsBackToDefaultIds()
    {
        var unknown = new Advert("Unknown");
        var single = new Advert("Single");
        var tooShort = new Advert("Short");
        await Wait(unknown, single, tooShort);
        Assert.Equal((DefaultApp, "00000", false), (unknown.AppID, unknown.AdID, unknown.AdFromServer));
        Assert.Equal((DefaultApp, "00000", false), (single.AppID, single.AdID, single.AdFromServer));
        Assert.Equal((DefaultApp, "00000", false), (tooShort.AppID, tooShort.AdID, tooShort.AdFromServer));
    }
}
