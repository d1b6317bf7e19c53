/*
 * A test class whose only public member is Pages, which is built from Manager.Current on first
 * read and reused afterwards.
 */
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.Execution;
using JalroVik;

namespace JalroVik
{
	public class Search : BaseWebAiiTest
	{
		private Pages _pages;
		
		public Pages Pages
		{
			get
			{ 
				if (_pages == null) { _pages = new Pages(Manager.Current); };
				return _pages;
			}
		}
	}
}
