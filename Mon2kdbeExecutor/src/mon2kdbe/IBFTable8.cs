/*
 * Declares a COM interface, matched by its GUID and marked as an embedded type identifier, that
 * extends IBFTable7; each member is an InternalCall stub the runtime routes to the COM object
 * under its dispatch ID.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace mon2kdbe
{
    /// <summary>
    /// Interface definition for IBFTable8
    /// </summary>
    [ComImport()]
    [Guid("68CD566F-6739-4842-9883-76F5F673850E")]
    [TypeIdentifier()]
    public interface IBFTable8 : IBFTable7
    {
        /// <summary>
        /// Source is an optional VARIANT; as in the other members, a failing HRESULT surfaces as an
        /// exception and the int is the return value.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Open([MarshalAs(UnmanagedType.Struct), In, Optional] object Source);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
        [DispId(5)]
        bool EOF { [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
            get; }
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Top();
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Next();
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int Update();
        /// <summary>
        /// IndexerName exposes this indexer as the Value property; the key crosses as a BSTR and
        /// values as VARIANTs.
        /// </summary>
        [IndexerName("Value")]
        [DispId(17)]
        object this[[In, MarshalAs(UnmanagedType.BStr)] string Index] { [DispId(17), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]
            get; [DispId(17), MethodImpl(MethodImplOptions.InternalCall)][param: In, MarshalAs(UnmanagedType.Struct)]
            set; }
        [DispId(24)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Append();
        [DispId(28)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int LockRec();
        [DispId(29)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int UnlockRec();
        [DispId(48)]
        int ColCount { [DispId(48), MethodImpl(MethodImplOptions.InternalCall)]
            get; }
        /// <summary>
        /// SpecialName with the get_ prefix lets this method stand for an indexed ColName property,
        /// which C# cannot declare directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(49)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_ColName([In] int Index);

        /// <summary>
        /// Both arguments are marshaled as VARIANTs, so boxed values or strings can be passed.
        /// </summary>
        [DispId(52)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int MultiSeek2([MarshalAs(UnmanagedType.Struct), In] object Value1, [MarshalAs(UnmanagedType.Struct), In] object Value2);
    }
}
