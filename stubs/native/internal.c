/*
 * Stand-in for the native store plug-in that the game reaches through
 * [DllImport("__Internal")] (InAppPurchase.cs, Login.cs). No store runs on this
 * machine: nothing can be bought, and nothing answers a purchase or a rating.
 * Built by Star.csproj into lib__Internal.so beside the program.
 */

/* A purchase is never possible here: the game shows its offline-payment message. */
int CanPurchase(void)
{
    return 0;
}

/* No store to send the order to, so no reply ever comes. */
void BuyCoin(int index)
{
    (void)index;
}

void BuyExp(int index)
{
    (void)index;
}

/* The store page that would be opened for a rating needs the country; there is none. */
void GetCounty(void)
{
}
