/*
 * Maps a push payload's extra dictionary to a notification. A "contents" entry replaces the title,
 * the body is always the fixed RPopup.BodyText, and a "data" entry is parsed as JSON to pick the
 * target. The first key found among news_id, carid_storyLine and car_id, in that order, sets the
 * type and id. Anything else, including a parse failure, yields a General notification.
 */
using System;
using System.Collections.Generic;
using Core.BL.Notifications;
using Core.Resource.Page;
using Newtonsoft.Json.Linq;

namespace Core.Utils
{
    public class NotificationFactory : PushNotificationManager.INotificationFactory
    {
        /// <summary>
        /// The body passed in has no effect, because FromDictionary replaces it.
        /// </summary>
        public BaseNotification CreateNotification(string title, string body, IDictionary<string, object> extra)
        {
            return FromDictionary(extra, title, body);
        }

        public static BaseNotification FromDictionary(IDictionary<string, object> extra, string title = "",
            string body = "")
        {
            try
            {
                if (extra != null && extra.ContainsKey("contents"))
                    title = extra["contents"].ToString();

                body = RPopup.BodyText;
                if (extra != null && extra.ContainsKey("data"))
                {
                    var dataSt = extra["data"].ToString();
                    // Each semicolon is dropped and each equals sign becomes a colon before
                    // parsing, so {"news_id"="7";} turns into {"news_id":"7"}.
                    var token = JToken.Parse(dataSt.Replace(";", "").Replace("=", ":"));
                    if (token != null && token["news_id"] != null)
                        return new SimpleNotification
                        {
                            Id = token["news_id"].ToString(),
                            Title = title,
                            Message = body,
                            Type = TypeNotification.News
                        };
                    if (token != null && token["carid_storyLine"] != null)
                        return new SimpleNotification
                        {
                            Id = token["carid_storyLine"].ToString(),
                            Title = title,
                            Message = body,
                            Type = TypeNotification.Storyline
                        };
                    if (token != null && token["car_id"] != null)
                        return new SimpleNotification
                        {
                            Id = token["car_id"].ToString(),
                            Title = title,
                            Message = body,
                            Type = TypeNotification.Car
                        };
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, and a title already taken from "contents" survives into
                // the General result below.
                Console.WriteLine(e);
            }

            return new SimpleNotification
            {
                Title = title,
                Message = body,
                Type = TypeNotification.General
            };
        }
    }
}
