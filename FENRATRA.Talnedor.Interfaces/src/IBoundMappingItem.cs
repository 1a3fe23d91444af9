/*
 * Links a binding mapping item to its bound property at an index.
 */
using FENRATRA.Talnedor;
using System;

namespace FENRATRA.Talnedor
{
    public interface IBoundMappingItem
    {
        IBindingMappingItem BindingInfo { get; set; }
        IBoundProperty Property { get; set; }
        int Index { get; set; }
    }
}
