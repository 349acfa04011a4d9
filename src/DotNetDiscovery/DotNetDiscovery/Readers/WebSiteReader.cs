using IBM.StaticAnalyzer.DiscoveryBase;

namespace IBM.StaticAnalyzer.DotNetDiscovery.Readers
{
    // a web site of a solution gives the same properties as a project
    public class WebSiteReader : ProjectReader
    {
        public WebSiteReader(IProjectProvider provider)
            : base(provider)
        {
        }
    }
}
