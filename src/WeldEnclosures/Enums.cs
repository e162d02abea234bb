/*
 * Plain enumerations for weld enclosure categories, enclosure styles and corner positions, plus a
 * bit-flag set that splits each category into pipe and support kinds.
 */
using System;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    public enum CategoryEnum
    {
        None,
        Erection,
        Fabrication,
        Offshore
    }
        
    /// <summary>
    /// Each member is a distinct bit, so values combine; for example ErectionPipe |
    /// FabricationSupport is 0x9, and None (0) means no bit is set.
    /// </summary>
    [Flags]
    public enum CategoryTypeEnum
    {
        None = 0x0,
        ErectionPipe = 0x1,
        ErectionSupport = 0x2,
        FabricationPipe = 0x4,
        FabricationSupport = 0x8,
        OffshorePipe = 0x10,
        OffshoreSupport = 0x20
    }
    
    public enum EnclosureStyleEnum
    {
        Simple,
        Extended,
        Special1Top1Bottom,
        Special2Top1Bottom,
        Special1Top2Bottom,
        Special2Top2Bottom
    }
    
    public enum SpecialPositionEnum
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
