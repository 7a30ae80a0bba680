/*
 * Lists attachment kinds, numbered from 0 in declaration order.
 */
namespace Spine {
public enum AttachmentType
{
    region,
    boundingbox,
    mesh,
    skinnedmesh
}
}
