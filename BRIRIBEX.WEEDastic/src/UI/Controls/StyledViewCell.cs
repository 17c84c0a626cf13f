/*
 * A ViewCell subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.UI.Controls
{
    public class StyledViewCell : ViewCell
    {

    }
}
