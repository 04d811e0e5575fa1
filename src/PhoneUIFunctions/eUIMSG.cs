namespace PhoneUIFunctions
{
    /// <summary>
    /// String IDs of the shop messages, looked up with DataCenter.FindString.
    /// </summary>
    public enum eUIMSG : uint
    {
        MSG_MAXLEVELREACHED = 20,
        MSG_OFFLINEPAYMENT = 21,
        MSG_PAYMENTSUCCESS = 22,
        MSG_PAYMENTFAILED = 23
    }
}
