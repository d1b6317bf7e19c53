/*
 * A coded test step that calls actionSearch on a new Common2 built from this test. Pages and
 * Common are each created on first read and reused afterwards.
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
	public class CallingTest : BaseWebAiiTest
	{
		private Pages _pages;
		
		public Pages Pages
		{
			get
			{ 
				// Built from Manager.Current on the first read; later reads get the same instance.
				if (_pages == null) { _pages = new Pages(Manager.Current); };
				return _pages;
			}
		}
		
		private Common _common;
		
		public Common Common
		{
			get
			{ 
				// Created with no arguments, so it is a separate test object from this one.
				if (_common == null) { _common = new Common(); };
				return _common;
			}
		}
		
		
		#region [ Test Steps ]
		[CodedStep(@"New Coded Step")]
		public void CallingTest_CodedStep() 
		{
			// A new Common2 is made on every run of the step.
			new Common2(this).actionSearch();
		}
		
		#endregion
	}
}
