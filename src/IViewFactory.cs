/*
 * Declares creation of a view object from a style name and a prefix.
 */
using System;

namespace SolmeTix
{
    public interface IViewFactory
    {
        Object CreateView(string style, string prefix);
    }
}
