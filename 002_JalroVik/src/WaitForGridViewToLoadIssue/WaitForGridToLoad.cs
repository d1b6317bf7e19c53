/*
 * A coded test step that logs the grid's header cell count through Common.gridViewIssue, which
 * waits for the grid to load before counting. Pages and Common are each created lazily and reused.
 */
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.Execution;
using JalroVik;

namespace JalroVik.WaitForGridViewToLoadIssue
{
	public class WaitForGridToLoad : BaseWebAiiTest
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
		
		private Common _common;
		
		public Common Common
		{
			get
			{ 
				// Created without arguments, separately from this test instance.
				if (_common == null) { _common = new Common(); };
				return _common;
			}
		}
		
		
		#region [ Test Steps ]
		[CodedStep(@"New Coded Step")]
		public void ParentGrid_CodedStep() 
		{
			// Uses the lazily built Common, so repeated calls on one instance share it.
			Common.gridViewIssue();
		}
		
		#endregion
	}
}
