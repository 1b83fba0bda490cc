/*
 * Holds one send record as plain auto-properties: the class derives from ObservableObject, but
 * setting these properties raises no PropertyChanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace MiriNo.Models;
public partial class RedEnvelopeSendRecords : ObservableObject
{
    public int Count { get; set; }
    public string Greetings { get; set; }
    public string Id { get; set; }
    public string Money { get; set; }
    public string OutTime { get; set; }
    public string Over { get; set; }
    public string RandJ { get; set; }
    public string ReceiveCount { get; set; }
    public string SendTime { get; set; }
    public string Status { get; set; }
    public string ToUserId { get; set; }
    public string Type { get; set; }
    public string UserId { get; set; }
    /// <summary>
    /// UserIds is an array kept alongside the single ToUserId string, and it stays null until
    /// assigned because nothing here initialises it.
    /// </summary>
    public string[] UserIds { get; set; }
    public string UserName { get; set; }
}
