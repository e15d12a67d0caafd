/*
 * Carries the title and text of a server message inside FDBK.
 */
namespace MIS.API
{
    class TRemind
    {
        public string Title {get;set;}
        public string Text {get;set;}
    }
}
