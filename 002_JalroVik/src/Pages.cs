using System;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.TestTemplates;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Controls.XamlControls;
using ArtOfTest.WebAii.Controls.Xrm;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Silverlight.UI;
using Telerik.WebAii.Controls.Xaml;


namespace JalroVik
{
	/// <summary>
	/// Page objects are created anew on every property read, so each use searches the active
	/// browser again.
	/// </summary>
	public class Pages
	{
		/// <summary>
		/// The manager is kept so every page is bound to whichever browser is active when it is
		/// read, not when Pages was built.
		/// </summary>
		public Pages(Manager manager)
		{
			_manager = manager;
		}
		
		private Manager _manager;	
		
		public SearchDuckDuckGoPage SearchDuckDuckGo
		{
			// The URL is used by the page object; reading the property does not navigate.
			get { return new SearchDuckDuckGoPage("https://duckduckgo.com/", _manager.ActiveBrowser.Find); }
		}
		public Silverlight5ControlsPage Silverlight5Controls
		{
			get { return new Silverlight5ControlsPage("http://demos.telerik.com/silverlight/", _manager.ActiveBrowser.Find); }
		}
		public TelerikGridViewForPage TelerikGridViewFor
		{
			// The fragment after # selects the grid demo within the same Silverlight host as the
			// controls page.
			get { return new TelerikGridViewForPage("http://demos.telerik.com/silverlight/#GridView/FirstLook", _manager.ActiveBrowser.Find); }
		}
	
		/// <summary>
		/// SearchDuckDuckGoPage Page Object provides easy access to common elements in the app and to their xPath expressions.
		/// </summary>
		public class SearchDuckDuckGoPage: HtmlPage
		{
			public SearchDuckDuckGoPage(String url, Find find) : base(url, find) {  }
			/// <summary>
			/// A fresh set of find expressions on each read, matching the getters below.
			/// </summary>
			public ExpressionDefinitions Expressions { get { return new ExpressionDefinitions(); } }
			// Accessible Elements 
			public HtmlInputText SearchFormInputHomepageText { get { return Get<HtmlInputText>("id=search_form_input_homepage", "tagname=input"); } }
			/// <summary>
			/// Both elements are found by id plus tag name; a page without these ids yields no
			/// element.
			/// </summary>
			public HtmlInputSubmit SearchButtonHomepageSubmit { get { return Get<HtmlInputSubmit>("id=search_button_homepage", "tagname=input"); } }
			public class ExpressionDefinitions
			{ 
				/// <summary>
				/// Must stay identical to the getter's criteria above, or lookups by expression and
				/// by property diverge.
				/// </summary>
				public HtmlFindExpression SearchFormInputHomepageText = new HtmlFindExpression("id=search_form_input_homepage", "tagname=input");
				public HtmlFindExpression SearchButtonHomepageSubmit = new HtmlFindExpression("id=search_button_homepage", "tagname=input");
			}	
		}
	
		/// <summary>
		/// Silverlight5ControlsPage Page Object provides easy access to common elements in the app and to their xPath expressions.
		/// </summary>
		public class Silverlight5ControlsPage: HtmlPage
		{
			public Silverlight5ControlsPage(String url, Find find) : base(url, find) {  }
			/// <summary>
			/// Rebuilt on each read, so the plugin is located again after any page reload.
			/// </summary>
			public SilverlightAppElement SilverlightApp
			{
				get 
				{
					// First get the sl app html element from the page
					var hostElement = Get<HtmlControl>("id=silverlightControlHost", "|", "tagIndex=object:0");

					// Get its index in the page
					int index = SilverlightAppFinder.GetSilverlightAppIndex(hostElement.OwnerBrowser, hostElement);

					// Create instance of SilverlightAppElement (XamlContainer) and passing the VisualFind to it.
					return new SilverlightAppElement(SilverlightAppFinder.SilverlightApps(hostElement.OwnerBrowser)[index].Find);
				}
			}
			public class SilverlightAppElement: XamlElementContainer
			{
				public SilverlightAppElement(ArtOfTest.WebAii.Silverlight.VisualFind find) : base(find) {  }
				public ExpressionDefinitions Expressions { get { return new ExpressionDefinitions(); } }
				// Accessible Elements 
				public Telerik.WebAii.Controls.Xaml.RadButton BtnRadbutton { get { return Get<Telerik.WebAii.Controls.Xaml.RadButton>("XamlTag=itemscontrol", "name=featuredControlsItemsControl", "|", "XamlPath=/itemspresenter[0]/raduniformgrid[0]/contentpresenter[2]/radbutton[automationid=btn]"); } }
				public class ExpressionDefinitions
				{ 
					public ArtOfTest.WebAii.Silverlight.XamlFindExpression BtnRadbutton = new ArtOfTest.WebAii.Silverlight.XamlFindExpression("XamlTag=itemscontrol", "name=featuredControlsItemsControl", "|", "XamlPath=/itemspresenter[0]/raduniformgrid[0]/contentpresenter[2]/radbutton[automationid=btn]");
				}	
			}
		}
	
		/// <summary>
		/// TelerikGridViewForPage Page Object provides easy access to common elements in the app and to their xPath expressions.
		/// </summary>
		public class TelerikGridViewForPage: HtmlPage
		{
			public TelerikGridViewForPage(String url, Find find) : base(url, find) {  }
			public SilverlightAppElement SilverlightApp
			{
				get 
				{
					// First get the sl app html element from the page
					var hostElement = Get<HtmlControl>("id=silverlightControlHost", "|", "tagIndex=object:0");

					// Get its index in the page
					int index = SilverlightAppFinder.GetSilverlightAppIndex(hostElement.OwnerBrowser, hostElement);

					// Create instance of SilverlightAppElement (XamlContainer) and passing the VisualFind to it.
					return new SilverlightAppElement(SilverlightAppFinder.SilverlightApps(hostElement.OwnerBrowser)[index].Find);
				}
			}
			public class SilverlightAppElement: XamlElementContainer
			{
				public SilverlightAppElement(ArtOfTest.WebAii.Silverlight.VisualFind find) : base(find) {  }
				public ExpressionDefinitions Expressions { get { return new ExpressionDefinitions(); } }
				// Accessible Elements 
				public GridViewCell Cell02Gridviewcell { get { return Get<GridViewCell>("AutomationId=Cell_0_2", "XamlTag=gridviewcell"); } }
				/// <summary>
				/// Found by automation id and tag; Common.colCount depends on this element.
				/// </summary>
				public RadGridView testRadGridView { get { return Get<RadGridView>("AutomationId=RadGridView1", "XamlTag=radgridview"); } }
				public class ExpressionDefinitions
				{ 
					public ArtOfTest.WebAii.Silverlight.XamlFindExpression Cell02Gridviewcell = new ArtOfTest.WebAii.Silverlight.XamlFindExpression("AutomationId=Cell_0_2", "XamlTag=gridviewcell");
					/// <summary>
					/// Same criteria as testRadGridView above.
					/// </summary>
					public ArtOfTest.WebAii.Silverlight.XamlFindExpression testRadGridView = new ArtOfTest.WebAii.Silverlight.XamlFindExpression("AutomationId=RadGridView1", "XamlTag=radgridview");
				}	
			}
		}
	}
}
