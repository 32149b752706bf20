    /// <summary>
    /// Holds one player's profile in public fields: identity, rankings, experience, badges, club
    /// membership, activity counts, ratings and an error string. It has no behaviour of its own, so
    /// whatever code creates it fills and reads these fields directly.
    /// </summary>
    public class ProfileInfo
    {
        public string userId;

        public string name;

        public string favourite_area;

        public string favourite_car;

        public int overall_rank;

        public int country_rank;

        public int current_xp;

        public string[] badges;

        public string join_date;

        public string last_online;

        public string avatar_url;

        public string country;

        public bool no_club;

        public bool is_online;

        public string club_name;

        public int club_rank;

        public int club_members_count;

        public string club_image_url;

        public int like_count;

        public int multi_cones;

        public int cars_owned;

        public int days_played;

        public int friends_count;

        public int[] game_result;

        public int rating_count;

        public double rating;

        public string error;
    }
