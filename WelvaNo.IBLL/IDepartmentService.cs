/*
 * Service contract for Department with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IDepartmentService : IBaseService<Department>
    {
    }
}
