/*
 * Holds the push token, its sync flag and a promo flag. It saves itself to isolated storage under
 * the type's full name, the same key App loads it from.
 */
namespace BRADENOR
{
    public class UserData
    {
        public string Token { get; set; }
        public bool IsTokenSynced { get; set; }
        public bool PromoShowed { get; set; }

        readonly object saveDataLock = new object();

        public UserData()
        {
        }

        public UserData(UserData userData) : this()
        {
            if (userData != null)
            {
                Token = userData.Token;
                IsTokenSynced = userData.IsTokenSynced;
                PromoShowed = userData.PromoShowed;
            }
        }

        public virtual void Persist()
        {
            // The lock is per instance, so it serializes saves of the shared singleton, not of
            // separate copies.
            lock (saveDataLock)
            {
                new Xamarin.Forms.Renvetro.Utils.IsolatedStoragePersistor<UserData>().Save(typeof(UserData).FullName, this);
            }
        }
    }
}
