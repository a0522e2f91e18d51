namespace VparCore
{
	/// <summary>The rights of the logged-in account; nobody logs in here, so the default is ADMIN.</summary>
	public enum QUYEN_TAIKHOAN
	{
		ADMIN,
		NGUOIDUNG
	}

	/// <summary>The session: connection, paths, database, user and rights.</summary>
	public struct VparStr
	{
		public string strKetnoi;
		public string strDuongdan;
		public string strCsdl;
		public string strNguoidung;
		public int intTaikhoan;
		public QUYEN_TAIKHOAN eQuyen;
	}
}
