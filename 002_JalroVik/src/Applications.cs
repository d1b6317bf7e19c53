/*
 * Keeps the Manager handed to its constructor in a private field.
 */
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.TestTemplates;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Controls.XamlControls;
using ArtOfTest.WebAii.Controls.Xrm;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Silverlight.UI;

namespace JalroVik
{
	public class Applications
	{
		/// <summary>
		/// Stores the argument as given, with no null check.
		/// </summary>
		public Applications(Manager manager)
		{
			_manager = manager;
		}
		
		private Manager _manager;	
	}
}
