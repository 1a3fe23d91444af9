/*
 * Builds observable lists of HistoryItem rows for a commit history view, either by copying the id,
 * committer name, e-mail, time and message from each given commit, or by generating random sample
 * entries. Each sample entry takes a committer from two parallel arrays by one shared index and a
 * message from a third array. It also gets 16 random bytes as its id and a time from the nested
 * RandomDateTime helper, which shares the caller's Random so one seed drives the whole list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.UI.WPF.Git
{
    public class GitData
    {
        /// <summary>
        /// _names and _emails are parallel: index i in one must match index i in the other, so both
        /// arrays need the same length.
        /// </summary>
        private static readonly string[] _names = new string[]
        {
            "Alex Carter", "Jamie Rivers", "Sam Holloway",
            "Chris Palmer", "Robin Ellis"
        };
        private static readonly string[] _emails = new string[]
        {
            "Alex.Carter@company.example", "Jamie.Rivers@company.example",
            "Sam.Holloway@company.example", "Chris.Palmer@company.example", "Robin.Ellis@company.example"
        };
        private static readonly string[] _messages = new string[]
        {
            "Everyone says they love nature until they realize how dangerous she can be.",
            "The fish listened intently to what the frogs had to say.",
            "There's an art to getting your way, and spitting olive pits across the table isn't it.",
            "The waves were crashing on the shore; it was a lovely sight.",
            "You bite up because of your lower jaw.",
            "Not all people who wander are lost.",
            "Her life in the confines of the house became her new normal.",
            "Please tell me you don't work in a morgue.",
            "The three-year-old girl ran down the beach as the kite flew behind her.",
            "Random words in front of other random words create a random sentence.",
            "Had he known what was going to happen, he would have never stepped into the shower.",
            "The sign said there was road work ahead so he decided to speed up.",
            "The view from the lighthouse excited even the most seasoned traveler.",
            "People who insist on picking their teeth with their elbows are so annoying!",
            "No matter how beautiful the sunset, it saddened her knowing she was one day older.",
            "He created a pig burger out of beef.",
            "The thick foliage and intertwined vines made the hike nearly impossible.",
            "Nothing seemed out of place except the washing machine in the bar.",
            "Stop waiting for exceptional things to just happen.",
            "The gruff old man sat in the back of the bait shop grumbling to himself as he scooped out a handful of worms."
        };

        /// <summary>
        /// Keeps the order of the input list; an empty list yields an empty collection.
        /// </summary>
        public static ObservableCollection<HistoryItem> GetCommitHistory(List<ICommitItem> commits)
        {
            var history = new ObservableCollection<HistoryItem>();
            foreach (var item in commits)
            {
                history.Add(GetHistoryItemFromCommit(item));
            }
            return history;
        }

        private static HistoryItem GetHistoryItemFromCommit(ICommitItem commit)
        {
            var history = new HistoryItem(commit.Id.RawId)
            {
                CommitterName = commit.Committer.Name,
                CommitterEMail = commit.Committer.EMail,
                Message = commit.Message,
                When = commit.Committer.When,
            };
            return history;
        }

        public static ObservableCollection<HistoryItem> GenerateDummyData()
        {
            var data = new ObservableCollection<HistoryItem>();
            // The seed is the second of the current UTC time, 0 to 59, so at most 60 distinct
            // sample lists can occur.
            var rand = new Random((int)DateTime.UtcNow.Second);

            // Next(10) returns 0 to 9, so the sample list may be empty.
            var count = rand.Next(10);
            for (var i = 0; i < count; i++)
            {
                var bytes = new byte[16];
                rand.NextBytes(bytes);
                // One index is used for both name and e-mail so the pair stays consistent.
                var nameIndex = rand.Next(_names.Length);
                // A null start makes the helper begin two months before now; passing rand ties the
                // dates to the same seed.
                var randomDate = new RandomDateTime(null, rand);

                var entry = new HistoryItem(bytes)
                {
                    CommitterName = _names[nameIndex],
                    CommitterEMail = _emails[nameIndex],
                    Message = _messages[rand.Next(_messages.Length)],
                    When = randomDate.Next()
                };
                data.Add(entry);
            }

            return data;
        }

        private class RandomDateTime
        {
            private DateTime start;
            private Random gen;
            private int range;

            public RandomDateTime(DateTime? startDate = null, Random rnd = null)
            {
                // The start keeps the current time of day, while the range below counts whole days
                // up to midnight today.
                this.start = startDate ?? (DateTime.Now.AddMonths(-2));
                this.gen = rnd ?? new Random();
                // Days truncates: with a start 60 days and 10 hours before midnight today, range
                // is 60.
                this.range = (DateTime.Today - this.start).Days;
            }

            public DateTime Next()
            {
                // Next(range) gives 0 to range-1 whole days, and a random time of up to 23:59:59
                // is then added on top of the start.
                return this.start.AddDays(this.gen.Next(this.range))
                               .AddHours(this.gen.Next(0, 24))
                               .AddMinutes(this.gen.Next(0, 60))
                               .AddSeconds(this.gen.Next(0, 60));
            }
        }
    }
}
