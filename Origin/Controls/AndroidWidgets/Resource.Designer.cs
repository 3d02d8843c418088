namespace Origin.Controls.AndroidWidgets {
    public class Resource : _Microsoft.Android.Resource.Designer.Resource {

        public Resource() {
        }
    }
}
