// Stand-in for the Windows Phone 8 resolver: a relative name resolves inside the app's own folder, as in its package.
namespace System.Xml {
	public class XmlXapResolver : XmlUrlResolver
	{
		public override Uri ResolveUri (Uri baseUri, string relativeUri)
		{
			return base.ResolveUri (baseUri ?? new Uri (AppContext.BaseDirectory), relativeUri);
		}
	}
}
