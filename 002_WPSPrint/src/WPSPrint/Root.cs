/*
 * Plain nested data classes: Root wraps a message type, a task id and Data, which holds a ticket
 * code and a list of task items.
 */
using System.Collections.Generic;

namespace WPSPrint
{
    public class Data
    {
        public string payTicketCode { get; set; }
        public List<GcTasksItem> gcTasks { get; set; }
    }

    public class Root
    {
        public int msgType { get; set; }
        public string taskUid { get; set; }
        public Data data { get; set; }
    }

    public class GcTasksItem
    {
        public string aiStyle { get; set; }
        public string imgInitName { get; set; }
        /// <summary>
        /// Nothing here keeps the URL, width and height lists the same length.
        /// </summary>
        public List<string> imgUrl { get; set; }
        public List<int> imgWidth { get; set; }
        public List<int> imgHeight { get; set; }
    }
}
