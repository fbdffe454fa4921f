/*
 * Reads the product catalogue, keyed by product type, from the tubulars.json asset and copies each
 * product's tube and connection sizes onto it. It then fills a type spinner whose selection picks
 * which products the list shows. A tap on a product passes that product's tube, connection and URL
 * to the PDFView screen through static UserData fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.OS;
using Android.Widget;

namespace QPocket {
    // Launcher: the product types and the chosen type's products
    [Activity(Label = "QPocket", MainLauncher = true)]
    public class MainActivity : Activity {
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.main);
            Spinner typeSpinner = FindViewById<Spinner>(Resource.Id.typeSpinner);
            ListView tubularList = FindViewById<ListView>(Resource.Id.tubularList);

            // Products by type, with their tube and connection sizes
            var products = JsonSerializer.Deserialize<Dictionary<string, ObservableCollection<Tubular>>>(Assets.Open("tubulars.json"));
            // Sizes are copied onto every product once at start, so list rows and later screens
            // read them from the product itself.
            foreach (Tubular item in products.Values.SelectMany(p => p)) {
                Tube tube = Tube.GetTube()[item.Tube];
                Connec conn = Connec.GetConn()[item.Conn];
                item.OD = tube.OD;
                item.ID = tube.ID;
                item.SMYS = tube.SMYS;
                item.ConnOD = conn.OD;
                item.ConnID = conn.ID;
            }

            // Selecting a type lists its products
            typeSpinner.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, products.Keys.ToList());
            typeSpinner.ItemSelected += (s, e) => {
                // The dictionary's key order is the order the spinner adapter was given, so
                // position N names the Nth type.
                UserData.Selected = products.Keys.ElementAt(e.Position);
                tubularList.Adapter = new MyListViewAdapter(this, products[UserData.Selected]);
            };

            // Tapping a product opens its spec sheet
            tubularList.ItemClick += (s, e) => {
                // The row is looked up in the products of UserData.Selected, the type whose list
                // is currently shown, so the position matches that list's rows.
                Tubular item = products[UserData.Selected][e.Position];
                UserData.TubeName = item.Tube;
                UserData.ConnName = item.Conn;
                UserData.URL = item.URL;
                StartActivity(typeof(PDFView));
            };
        }
    }
}
