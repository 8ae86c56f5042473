namespace Xamarin.Forms.Renvetro
{
	/// <summary>
	/// <see cref="ILocalization"/> is used to retrieve localized strings.
	/// </summary>
    public interface ILocalization
    {
		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="key">Key.</param>
        string GetText(string key);

		/// <summary>
		/// Gets the text.
		/// </summary>
		/// <returns>The text.</returns>
		/// <param name="key">Key.</param>
		/// <param name="values">Values.</param>
        string GetText(string key, params object[] values);
    }
}
