/*
 * Runs the app on the stubbed phone and checks the launcher's first screen, the row wording per
 * product type, the spec-sheet screen after a tap, the download-and-email flow against a local
 * HttpListener, and the tensile formula. The expected product text comes from the tubulars.json
 * asset and layouts the app loads at start.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using Android.Widget;
using QPocket;
using Xunit;

// One class, as UserData and Device are static
public class QPocketTests {
    /// <summary>
    /// The first Drill Pipe row's TextView texts, joined with " | " as Device shows a row.
    /// </summary>
    const string Product = "2-7/8 in, 10.40, S, R2 | 2-3/8 HTPAC, 2.875 x 1.250, 110k";

    [Fact]
    public void ListShowsTheShippedProduct() {
        Device.Start(typeof(MainActivity));
        // Device.Start picks spinner item 0, so the list shows the first type's products.
        Assert.Contains($"typeSpinner: Drill Pipe\ntubularList: \n0: {Product} | Tool Joint = 2.875 in x 1.25 in\n"
            + "Max MUT = 4,400 ft-lbf\nTensile      = 278,741 lbf", Device.Screen());
    }

    [Theory]
    [InlineData("Heavy Weight", "Max MUT = 4,400 ft-lbf")]
    [InlineData("Landing String", "Rec. MUT = 4,400 ft-lbf\nTensile      = 200,000 lbf")]
    public void RowWordingFollowsTheType(string type, string wording) {
        // The type reaches GetView only through the static UserData.Selected, so each case sets it
        // first.
        UserData.Selected = type;
        var item = new Tubular { OD = 2.875, ID = 2.181, RBW = 0.8, SMYS = 130, MUT = 4400, ConnTensile = 200000 };
        var row = new MyListViewAdapter(new MainActivity(), new ObservableCollection<Tubular> { item }).GetView(0, null, null);
        // ConnOD and ConnID are never set on this hand-built item, so both show as 0.
        Assert.Equal("Tool Joint = 0 in x 0 in\n" + wording, row.FindViewById<TextView>(Resource.Id.tjValue).Text);
    }

    [Fact]
    public void TappingAProductOpensItsSpecSheet() {
        Device.Start(typeof(MainActivity));
        Assert.Contains($"pdftube:  {Product}\npdfdownload: [button]\nwebView1: https://docs.google.com/viewer?url="
            + "https://northwindsupply.example/specs/2-7-8-10.40-S-HTPAC.pdf", Device.Do("tap tubularList 0"));
    }

    [Fact]
    public void DownloadSavesTheSheetAndOffersItByEmail() {
        // As in a run, an unhandled error ends it; no server answers the first tap, the next once it has returned
        System.Threading.SynchronizationContext.SetSynchronizationContext(null);
        UserData.URL = "http://127.0.0.1:1/";
        Device.Start(typeof(PDFView));
        Device.Do("tap pdfdownload");
        using var server = new HttpListener();
        server.Prefixes.Add(UserData.URL = "http://127.0.0.1:47321/");
        server.Start();
        var request = server.GetContextAsync();
        Device.Do("tap pdfdownload");
        request.Result.Response.Close("%PDF"u8.ToArray(), false);
        string screen = "";
        // Screen() empties Started on each call, so every result is appended until the intent text
        // appears, giving up after 9000 ms.
        System.Threading.SpinWait.SpinUntil(() => (screen += Device.Screen()).Contains("started"), 9000);
        string file = Android.OS.Environment.GetExternalStoragePublicDirectory("Download").AbsolutePath + "/spec.pdf";
        Assert.Equal("%PDF", File.ReadAllText(file));
        Assert.Contains("CC: techserv@northwindsupply.example", screen);
        Assert.Contains("STREAM: file://" + file, screen);
    }

    [Fact]
    public void TensileComputesFromItsArguments() {
        Assert.Equal(278741, new Tubular().Tensile(2.875, 2.181, 0.8, 130));
    }
}
