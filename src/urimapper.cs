using System;
using System.Windows.Navigation;

namespace bingpaper
{
    // UriMapperBase 实现显示在应用程序中第一个页面之前修改传入 URI 的功能。
    // 可使用此类支持旧应用程序中的深层链接或更改 URI 的参数顺序。
    public class urimapper : UriMapperBase
    {
        /// <summary>
        /// Every incoming URI, whatever its path or query, opens the main page.
        /// </summary>
        public override Uri MapUri(Uri uri)
        {
            return new Uri("/mainpage.xaml", UriKind.Relative);
        }
    }
}
