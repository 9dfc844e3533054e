/*
 * Mail list entry with id, title, send date and preview type, without a body.
 */
using System;

namespace RaceCentral.Azure.Models
{
    public class MailPreview 
    {
        public MailPreview()
        {
        }

        public string Id { get; set; }

        public string Title { get; set; }

        public DateTime SendDate { get; set; }

        public MailPreviewType MailPreviewType { get; set; }
    }
}
