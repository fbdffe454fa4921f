using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using System.Linq;
using Android.Webkit;
using Java.IO;
using Android.Net;
using Android.OS;
using System.Net;

namespace QPocket {
    // Contains the different values that makes up tube products in the OCTG industry
    public class Tubular {
        // Public data used
        public string Tube { get; set; }
        public string Conn { get; set; }
        public string URL { get; set; }
        public double OD { get; set; }
        public double ID { get; set; }
        public string TJ { get; set; }
        public double RBW { get; set; }
        public double SMYS { get; set; }
        public double MUT { get; set; }
        
        public double ConnTensile { get; set; }
        public double ConnOD { get; set; }
        public double ConnID { get; set; }

        // Method for calculating the tensile strength of a tube
        public double Tensile(double od, double id, double rbw, double smys) {
            // Wall thickness is scaled by RBW, and the outer diameter is rebuilt from the
            // unchanged ID, so only the outside is reduced. With od 2.875, id 2.181, rbw 1 and
            // smys 130, WT is 0.347, EE is 2.875 and POA is about 2.7559, which returns about
            // 358,260.
            double WT = ((od - id) / 2) * rbw;
            double EE = id + (2 * WT);
            double POA = (Math.PI / 4) * ((Math.Pow(EE, 2)) - (Math.Pow(id, 2)));
            return Math.Round(smys * POA * 1000);
        }
    }

    // Contains the different items that makes up a connection in the OCTG industry
    public class Connec {
        public double OD { get; set; }
        public double ID { get; set; }
        public double SMYS { get; set; }
        public string Name { get; set; }

        // Connec constructor
        public Connec(double od, double id, double smys, string name) {
            OD = od;
            ID = id;
            SMYS = smys;
            Name = name;
        }

        // Method for returning a dictionary object of all connections for a drill string
        public static Dictionary<string, Connec> GetConn() {
            // Dictionary object of connections sent back and used for program logic
            var dConn = new Dictionary<string, Connec>();

            // OD     ID    SMYS Connection Name 
            Connec c_2_3_8_v125_2_875x1_250 = new Connec(2.875, 1.250, 130, "2-3/8 HTPAC, 2.875 x 1.250, 110k");
            // Dictionary.Add throws on a duplicate key. Each key repeats the connection's display
            // name.
            dConn.Add("2-3/8 HTPAC, 2.875 x 1.250, 110k", c_2_3_8_v125_2_875x1_250);

            return dConn;
        }
    }

    // Contains items that make up a tube in the OCTG industry
    public class Tube {
        public double OD { get; set; }
        public double ID { get; set; }
        public double SMYS { get; set; }
        public string Range { get; set; }
        public string Grade { get; set; }
        public string Type { get; set; }

        // Tube cosntructor
        public Tube(double od, double id, double smys, string range, string grade, string type) {
            OD = od;
            ID = id;
            SMYS = smys;
            Range = range;
            Grade = grade;
            Type = type;
        }

        // Method for returning a dictionary object of tube items used for program logic
        public static Dictionary<string, Tube> GetTube() {
            // Dictionary object of all item used in program
            var dInch = new Dictionary<string, Tube>();

            // OD    ID     SMYS   Range   Grade   Type
            Tube t_2_7_8_v10_40_r2 = new Tube(2.875, 2.181, 130, "R2", "S", "DP");
            // The key is the display label that is shown for the tube. Adding a duplicate label
            // throws.
            dInch.Add("2-7/8 in, 10.40, S, R2", t_2_7_8_v10_40_r2);

            return dInch;
        }
    }

    // Contains the constructor to make the list items fill with content
    public class MyListViewAdapter : BaseAdapter<Tubular> {
        /// <summary>
        /// BaseAdapter does not watch CollectionChanged. Edits to this collection show only after
        /// NotifyDataSetChanged is called.
        /// </summary>
        public ObservableCollection<Tubular> mItems;
        Context mContext;

        // Constructor to get the context and the list items from the caller
        public MyListViewAdapter(Context context, ObservableCollection<Tubular> items) {
            mItems = items;
            mContext = context;
        }

        // Methods to populate the list when the count of the array is taken
        public override int Count {
            get { return mItems.Count; }
        }

        // Methods to populate the list when the Get Item method on the list is called
        public override long GetItemId(int position) {
            // The id is the position itself, so it does not stay with an item when the collection
            // is reordered.
            return position;
        }

        // Methods to populate the list when the index on the current position is taken or called
        public override Tubular this[int position] {
            get { return mItems[position]; }
        }

        // Main functionality to populate the list with data
        public override View GetView(int position, View convertView, ViewGroup parent) {
            // Recycled rows are reused as they are. Every text field below is set on each call, so
            // no stale values from an earlier position remain.
            View row = convertView;

            // If new view, create inflate from current view
            if (row == null) {
                row = LayoutInflater.From(mContext).Inflate(Resource.Layout.listview_row, null, false);
            }

            // Tube Name from the list adapter
            TextView txtName = row.FindViewById<TextView>(Resource.Id.tubValue);
            txtName.Text = mItems[position].Tube;

            // Connection Name from the list adapter
            TextView txtConnName = row.FindViewById<TextView>(Resource.Id.connValue);
            txtConnName.Text = mItems[position].Conn;

            // TJ Value from the connection and MUT determination
            TextView txtConnTJ = row.FindViewById<TextView>(Resource.Id.tjValue);
            double ConnOD = mItems[position].ConnOD;
            double ConnID = mItems[position].ConnID;

            double wt = ((mItems[position].OD - mItems[position].ID) / 2) * mItems[position].RBW;
            double e = mItems[position].ID + (2 * wt);
            double poa = (Math.PI / 4) * ((Math.Pow(e, 2)) - (Math.Pow(mItems[position].ID, 2)));
            // This is the same formula as Tubular.Tensile. Math.Round already defaults to ToEven,
            // so both give the same value for the same inputs.
            double tensile = Math.Round(mItems[position].SMYS * poa * 1000, MidpointRounding.ToEven);

            // The shown tensile is the lower of the body and connection values. An unset
            // ConnTensile defaults to 0, so the row would show 0. The "#,##0" format adds
            // thousands separators and drops decimals.
            var format = Convert.ToDecimal(Math.Min(tensile, mItems[position].ConnTensile)).ToString("#,##0");
            // The n0 format uses the current culture's group separator and no decimals.
            string mUT = string.Format("{0:n0}", mItems[position].MUT);

            // Matching is exact and case-sensitive. Heavy Weight and Drill Collar rows show no
            // tensile line. Any other value, including null, falls to the last branch.
            if (UserData.Selected == "Heavy Weight" || UserData.Selected == "Drill Collar") {
                txtConnTJ.Text = $"Tool Joint = {ConnOD} in x {ConnID} in\n" + "Max MUT = " + mUT + " ft-lbf";
            } else if (UserData.Selected == "Landing String" || UserData.Selected == "fraQTech™ Slick Joints") {
                // Only these two types label the torque as recommended rather than maximum.
                txtConnTJ.Text = $"Tool Joint = {ConnOD} in x {ConnID} in\n" + "Rec. MUT = " + mUT + " ft-lbf\n" + "Tensile      = " + format + " lbf";
            } else {
                txtConnTJ.Text = $"Tool Joint = {ConnOD} in x {ConnID} in\n" + "Max MUT = " + mUT + " ft-lbf\n" + "Tensile      = " + format + " lbf";
            }

            // returning the current row populated with data
            return row;
        }
    }

    [Activity(Label = "PDFView")]
    public class PDFView : Activity {
        TextView tubeTitleView;

        protected override void OnCreate(Bundle savedInstanceState) {
            // Base boostrap for android layout to populate views
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.pdf_view);

            // Allocating the top of the view to the current tube and connection names selected
            tubeTitleView = FindViewById<TextView>(Resource.Id.pdftube);
            WebView web = FindViewById<WebView>(Resource.Id.webView1);
            ImageButton pdfdl = FindViewById<ImageButton>(Resource.Id.pdfdownload);

            // Displaying top of page for tube and connection specs
            tubeTitleView.Text = $" {UserData.TubeName} | {UserData.ConnName}";

            // Allowing for javascript to be run and also displaying the link to the page from a public data asset
            web.Settings.JavaScriptEnabled = true;
            // UserData.URL is appended without encoding and must be set before this activity
            // starts.
            web.LoadUrl("https://docs.google.com/viewer?url=" + UserData.URL);

            // Action when pdf download button pressed
            pdfdl.Click += async (s, e) => {
                Intent email = new Intent(Intent.ActionSend);
                email.PutExtra(Intent.ExtraEmail, new string[] { "" });
                email.PutExtra(Intent.ExtraCc, new string[] { "techserv@northwindsupply.example" });
                email.SetType("application/pdf");
                var downloads = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
                // The download always goes to the same file name, so each press overwrites the
                // previous spec sheet.
                var doc = new Java.IO.File(downloads, "spec.pdf");
                // Only WebException is caught, and it ends the handler without opening the
                // chooser. Any other exception escapes the async event handler.
                try {
                    using (var client = new WebClient()) {
                        await client.DownloadFileTaskAsync(UserData.URL, doc.AbsolutePath);
                    }
                } catch (WebException) {
                    return;
                }
                var path = Android.Net.Uri.FromFile(doc);
                email.PutExtra(Intent.ExtraStream, path);
                email.PutExtra(Intent.ExtraSubject, "Northwind Supply Spec Sheet");
                email.PutExtra(Intent.ExtraText, "The requested spec sheet is attached in the following link: " + UserData.URL);
                StartActivity(Intent.CreateChooser(email, "Send Email Via"));
            };
        }
    }

    // User selection helpers on selection
    public class UserData {
        /// <summary>
        /// These static values are shared by all activities and stay null until a selection sets
        /// them.
        /// </summary>
        public static string TubeName { get; set; }
        public static string ConnName { get; set; }
        public static string URL { get; set; }
        public static string Tensile { get; set; }
        public static string Selected { get; set; }
    }

}
