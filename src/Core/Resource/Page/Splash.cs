/*
 * An empty class whose constructor does nothing; it holds no state.
 */
using System.Resources;
using Core.Resource.Page.Manager;

namespace Core.Resource.Page
{
    public class Splash
    {
        public Splash()
        {
        }
    }
}
