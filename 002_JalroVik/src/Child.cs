/*
 * A test class that builds its Pages from Manager.Current on first read. After each test
 * completes, it reads the name, id, root name and file name of the result's parent as strings.
 */
using System;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Controls;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Controls.HtmlControls;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.Execution;
using JalroVik;

namespace JalroVik
{
	public class Child : BaseWebAiiTest
	{
		private Pages _pages;
		
		public Pages Pages
		{
			get
			{ 
				// The null check means Pages is built once per test instance.
				if (_pages == null) { _pages = new Pages(Manager.Current); };
				return _pages;
			}
		}
		
		#region [ Test Settings ]
		public override void OnAfterTestCompleted(ArtOfTest.WebAii.Design.Execution.TestResult result)
        {
            // The base handler runs before any of the parent's details are read.
            base.OnAfterTestCompleted(result);
            // Each value goes through Convert.ToString, so all four end up as strings.
            string name = Convert.ToString(result.Parent.Name);
            string id = Convert.ToString(result.Parent.Id);
            string rootName = Convert.ToString(result.Parent.RootName);
            string fileName = Convert.ToString(result.Parent.FileName);
        }
		#endregion
	}
}
