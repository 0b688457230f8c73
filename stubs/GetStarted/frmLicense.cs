// Stand-in for frmLicense of the outside licence product "GetStarted" (licence evaluation), which
// cannot be had here. It finds no licence: EvaluateLicense clears the product list and registers
// no product, so RegisterNewProduct is never raised and the service does not start its work.
using System;

namespace GetStarted
{
	public class frmLicense
	{
		/// <summary>
		/// What a granted licence tells the program about one licensed product.
		/// </summary>
		public class CLicenseProperties : EventArgs
		{
			public string Product = "";
			public bool CheckDeviceCount;
			public int NumberOfDevice;
			public bool UseHardwareLock;
			public string HardwareLockKey = "";
			public string ProductSerialNumber = "";
		}

		public event EventHandler ClearProductList;
		public event EventHandler RegisterNewProduct;

		/// <summary>
		/// No licence is present, so no product is registered.
		/// </summary>
		public void EvaluateLicense()
		{
			if (ClearProductList != null)
			{
				ClearProductList(this, EventArgs.Empty);
			}
		}
	}
}
