// Stand-in for System.Web.Optimization (not served here): script bundles registered by BundleConfig and
// rendered by the master pages as one <script> tag per included file (no minification or concatenation).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace System.Web.Optimization
{
    public class ScriptBundle
    {
        public ScriptBundle(string virtualPath)
        {
            Path = virtualPath;
            Files = new List<string>();
        }

        public string Path { get; private set; }

        public List<string> Files { get; private set; }

        public ScriptBundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }
    }

    public class BundleCollection : List<ScriptBundle>
    {
    }

    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return bundles; }
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            var html = new StringBuilder();
            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.FirstOrDefault(b => b.Path == path);
                // A bundle always becomes one tag per file here, as the library does only with
                // optimizations off; it never emits a single minified bundle URL.
                foreach (var file in bundle != null ? bundle.Files : new List<string> { path })
                {
                    html.AppendFormat("<script src=\"{0}\"></script>", VirtualPathUtility.ToAbsolute(file)).AppendLine();
                }
            }
            return new HtmlString(html.ToString());
        }
    }
}
