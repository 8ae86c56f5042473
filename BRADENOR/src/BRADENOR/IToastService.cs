namespace BRADENOR
{
	/// <summary>
	/// <see cref="IToastService"/> is used to show toast messages on a device.
	/// </summary>
    public interface IToastService
    {
		/// <summary>
		/// Shows the toast short.
		/// </summary>
		/// <param name="text">Text.</param>
		void ShowToastShort(string text);

		/// <summary>
		/// Shows the toast long.
		/// </summary>
		/// <param name="text">Text.</param>
      void ShowToastLong(string text);
    }
}
