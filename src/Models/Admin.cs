/*
 * Admin account row; ApproveLogin matches its Username and Password.
 */
namespace Howdy.Models
{
    public partial class Admin
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
