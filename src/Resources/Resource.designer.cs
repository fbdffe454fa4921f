// Written by hand with the ids aapt would give
namespace QPocket {
    public partial class Resource {
        public class Id {
            public const int connValue = 0x7f030000;
            public const int pdfdownload = 0x7f030001;
            public const int pdftube = 0x7f030002;
            public const int tjValue = 0x7f030003;
            public const int tubValue = 0x7f030004;
            public const int tubularList = 0x7f030005;
            public const int typeSpinner = 0x7f030006;
            public const int webView1 = 0x7f030007;
        }

        public class Layout {
            public const int listview_row = 0x7f020000;
            public const int main = 0x7f020001;
            public const int pdf_view = 0x7f020002;
        }
    }
}
