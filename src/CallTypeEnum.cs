/*
 * Two negative integer codes marking a call as web service or Web API.
 */
namespace PRINETOR.Web
{
    internal enum CallTypeEnum : int
    {
        Webservice = -99,
        WebApi = -999,
    };
}
