// Stand-in for the XAML controls of the web-test framework (Telerik.WebAii.Controls.Xaml) that the
// coded steps use, over the elements of a Silverlight app's visual tree.
using System.Collections.Generic;
using System.Linq;
using ArtOfTest.WebAii.Silverlight;

namespace Telerik.WebAii.Controls.Xaml
{
    public class RadButton : XamlControl
    {
    }

    public class GridViewCell : XamlControl
    {
    }

    public class GridViewHeaderCell : XamlControl
    {
    }

    /// <summary>
    /// The grid's header row: the first GridViewHeaderRow element inside it.
    /// </summary>
    public class RadGridView : XamlControl
    {
        public GridViewHeaderRow HeaderRow
        {
            get { return Descendants<GridViewHeaderRow>().First(); }
        }
    }

    public class GridViewHeaderRow : XamlControl
    {
        /// <summary>
        /// The GridViewHeaderCell elements inside the row.
        /// </summary>
        public IList<GridViewHeaderCell> HeaderCells
        {
            get { return Descendants<GridViewHeaderCell>(); }
        }
    }
}
