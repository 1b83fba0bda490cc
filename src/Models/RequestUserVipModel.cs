/*
 * Holds six plain string properties with lowercase names, no change notification and no defaults,
 * so each is null until set.
 */
namespace MiriNo.Models;
public class RequestUserVipModel
{
    public string product { get; set; }
    public string phone { get; set; }
    public string agentList { get; set; }
    public string introList { get; set; }
    public string agentType { get; set; }
    public string account { get; set; }
}
