namespace Xamarin.Forms.Renvetro
{
	/// <summary>
	/// <see cref="IShareService"/> is used to share content between different social sites and email.
	/// </summary>
    public interface IShareService
    {
		/// <summary>
		/// Share the specified content.
		/// </summary>
		/// <param name="subject">Subject.</param>
		/// <param name="description">Description.</param>
		/// <param name="url">URL.</param>
        void Share(string subject, string description, string url);
    }
}
