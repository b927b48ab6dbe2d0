namespace Evrania.Services.Outlook.Framework.Mapi
{
    /// <summary>
    /// MAPI property types: the low 16 bits of a property tag (mapidefs.h). Multi-valued types add 0x1000.
    /// </summary>
    public enum MapiType : long
    {
        PT_I2 = 0x0002,
        PT_LONG = 0x0003,
        PT_BOOLEAN = 0x000B,
        PT_OBJECT = 0x000D,
        PT_I8 = 0x0014,
        PT_STRING8 = 0x001E,
        PT_UNICODE = 0x001F,
        PT_TSTRING = PT_UNICODE,
        PT_SYSTIME = 0x0040,
        PT_CLSID = 0x0048,
        PT_BINARY = 0x0102,
        PT_MV_LONG = PT_LONG | 0x1000,
        PT_MV_STRING8 = PT_STRING8 | 0x1000,
        PT_MV_TSTRING = PT_TSTRING | 0x1000,
        PT_MV_BINARY = PT_BINARY | 0x1000
    }
}
