/*
 * Holds shared test helpers. actionSearch runs the Search.tstest test. gridViewIssue logs the
 * header cell count of the Telerik GridView demo grid, using colCount, which waits for the grid to
 * load first.
 */
using System;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.TestTemplates;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Silverlight.UI;
using ArtOfTest.WebAii.Design;
using JalroVik;

namespace JalroVik
{
	public class Common : BaseWebAiiTest
	{
		private Pages _pages;
		
		public Pages Pages
		{
			get
			{
				if (_pages == null) { _pages = new Pages(Manager.Current); }
				return _pages;
			}
		}
		
		#region [ General Methods ]
		public void actionSearch() {
			ExecuteTest("Search.tstest");
		}
		
		public string colCount() {
			var grid = Pages.TelerikGridViewFor.SilverlightApp.testRadGridView;
			// Waits up to 15000 milliseconds for more than one header cell, so a grid that is
			// still loading is not counted too early.
			Wait.For<Telerik.WebAii.Controls.Xaml.RadGridView>( r => r.HeaderRow.HeaderCells.Count > 1, grid, 15000);
			// The count is read again after the wait and returned as text; for example, 6 cells
			// gives "6".
			var cellCount = Convert.ToString(grid.HeaderRow.HeaderCells.Count);
			return cellCount;
		}
		
		public void gridViewIssue() {
			var cc = colCount();
			Log.WriteLine("Column Count: " + cc);
		}
		
		#endregion
	}
}
